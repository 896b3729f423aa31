/*
 * Wraps native Iron scenario objects (event, condition, action, trigger, placed entity and
 * asteroid) in managed IDisposable classes, each holding one pointer to a native object it owns.
 * Constructors get memory from Native.New and build either an empty object or one constructed from
 * an existing native object with Native.Construct. In most constructors, a throwing Construct
 * frees the block with Native.Delete before the exception is rethrown. Properties read and write
 * the native fields directly, and text fields are turned into managed strings from their address.
 * The trigger ties the others together by handing their native pointers to its native add methods.
 */
using System;

namespace Ixlelia.Galaxy
{
    unsafe public partial class GalaxyScenarioEvent : IDisposable
    {
        /// <summary>
        /// The native event this wrapper owns; null when Native.New returned null.
        /// </summary>
        private Iron.GalaxyScenarioEvent* entity;

        /// <summary>
        /// Builds new native memory from _entity rather than keeping _entity itself, so the wrapper
        /// never holds the caller's pointer; the trigger's events getter uses this constructor.
        /// </summary>
        public GalaxyScenarioEvent(Iron.GalaxyScenarioEvent* _entity)
        {
            Iron.GalaxyScenarioEvent* memory = (Iron.GalaxyScenarioEvent*)Native.New(1556);
            entity = memory != null ? Native.Construct(memory, _entity) : null;
        }

        public GalaxyScenarioEvent()
        {
            Iron.GalaxyScenarioEvent* memory = (Iron.GalaxyScenarioEvent*)Native.New(1556);
            // If Construct throws, the block from Native.New is freed before rethrowing so it is
            // not left allocated.
            try
            {
                entity = memory != null ? Native.Construct(memory) : null;
            }
            catch
            {
                Native.Delete(memory);
                throw;
            }
        }

        /// <summary>
        /// Returns the owned pointer itself, not a new object; it stays usable only while this
        /// wrapper is undisposed.
        /// </summary>
        public Iron.GalaxyScenarioEvent* ToUnmanagedPtr()
        {
            return entity;
        }

        public string paramStdFxdString
        {
            get
            {
                // new string(char*) reads UTF-16 characters from the field's address up to the
                // first null character, so the field must hold terminated text; every read
                // allocates a fresh managed string.
                return new string((char*)&entity->paramStdFxdString);
            }
        }

        public string paramStdFxdString_2nd
        {
            get
            {
                return new string((char*)&entity->paramStdFxdString_2nd);
            }
        }

        /// <summary>
        /// Reads and writes go straight to the native field, with no range check.
        /// </summary>
        public int paramInt
        {
            get
            {
                return entity->paramInt;
            }
            set
            {
                entity->paramInt = value;
            }
        }

        public int paramInt_2
        {
            get
            {
                return entity->paramInt_2;
            }
            set
            {
                entity->paramInt_2 = value;
            }
        }

        public float paramFloat
        {
            get
            {
                return entity->paramFloat;
            }
            set
            {
                entity->paramFloat = value;
            }
        }

        /// <summary>
        /// Read-only here, unlike the condition's typeWrite, which can also be set.
        /// </summary>
        public string typeWrite
        {
            get
            {
                return new string((char*)&entity->typeWrite);
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Dispose(bool) and ReleaseEntity are in GalaxyScenarioRelease.cs.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }

    /// <summary>
    /// Has only a parameterless constructor, so a condition starts empty and is filled in through
    /// type and typeWrite.
    /// </summary>
    unsafe public class GalaxyScenarioCondition : IDisposable
    {
        Iron.GalaxyScenarioCondition* entity;

        public GalaxyScenarioCondition()
        {
            Iron.GalaxyScenarioCondition* memory = (Iron.GalaxyScenarioCondition*)Native.New(520);
            try
            {
                entity = memory != null ? Native.Construct(memory) : null;
            }
            catch
            {
                Native.Delete(memory);
                throw;
            }
        }
        /// <summary>
        /// Type and typeWrite are kept in the native entity, so AddCondition passes them on.
        /// </summary>
        public Iron.TriggerConditionType.Enum type { get { return entity->type; } set { entity->type = value; } }
        /// <summary>
        /// The setter copies the managed text into the native field with Assign; the getter reads
        /// it back up to the first null character.
        /// </summary>
        public string typeWrite { get { return new string((char*)&entity->typeWrite); } set { entity->typeWrite.Assign(value); } }

        /// <summary>
        /// Lowers the shared Native.LiveObjectCount by one and frees the block; a null pointer,
        /// left when Native.New returned null, makes this do nothing.
        /// </summary>
        private void ReleaseEntity()
        {
            Iron.GalaxyScenarioCondition* current = entity;
            if (current != null)
            {
                Native.LiveObjectCount--;
                Native.Delete(current);
            }
        }

        public Iron.GalaxyScenarioCondition* ToUnmanagedPtr()
        {
            return entity;
        }

        /// <summary>
        /// Native memory is released only when disposing is true; with false nothing happens.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseEntity();
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }

    unsafe public partial class GalaxyScenarioAction : IDisposable
    {
        /// <summary>
        /// The native action this wrapper owns; null when Native.New returned null.
        /// </summary>
        Iron.GalaxyScenarioAction* entity;

        /// <summary>
        /// Constructs new native memory from _entity instead of storing _entity.
        /// </summary>
        public GalaxyScenarioAction(Iron.GalaxyScenarioAction* _entity)
        {
            Iron.GalaxyScenarioAction* memory = (Iron.GalaxyScenarioAction*)Native.New(2068);
            entity = memory != null ? Native.Construct(memory, _entity) : null;
        }

        public GalaxyScenarioAction()
        {
            Iron.GalaxyScenarioAction* memory = (Iron.GalaxyScenarioAction*)Native.New(2068);
            try
            {
                // On a throwing Construct the block is freed before the exception is rethrown.
                entity = memory != null ? Native.Construct(memory) : null;
            }
            catch
            {
                Native.Delete(memory);
                throw;
            }
        }

        /// <summary>
        /// The wrapper keeps ownership; callers must not use the pointer after Dispose.
        /// </summary>
        public Iron.GalaxyScenarioAction* ToUnmanagedPtr()
        {
            return entity;
        }

        public string paramStdFxdString
        {
            get
            {
                return new string((char*)&entity->paramStdFxdString);
            }
        }

        public string paramStdFxdString_2nd
        {
            get
            {
                return new string((char*)&entity->paramStdFxdString_2nd);
            }
        }

        /// <summary>
        /// Actions carry a third fixed string field that events do not have; all three are
        /// read-only.
        /// </summary>
        public string paramStdFxdString_3rd
        {
            get
            {
                return new string((char*)&entity->paramStdFxdString_3rd);
            }
        }

        public int paramInt
        {
            get
            {
                return entity->paramInt;
            }
            set
            {
                entity->paramInt = value;
            }
        }

        public int paramInt_2
        {
            get
            {
                return entity->paramInt_2;
            }
            set
            {
                entity->paramInt_2 = value;
            }
        }

        public float paramFloat
        {
            get
            {
                return entity->paramFloat;
            }
            set
            {
                entity->paramFloat = value;
            }
        }

        public string typeWrite
        {
            get
            {
                return new string((char*)&entity->typeWrite);
            }
        }

        /// <summary>
        /// Release happens only on the disposing path.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // ReleaseEntity is in GalaxyScenarioRelease.cs.
                ReleaseEntity();
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }

    /// <summary>
    /// Collects events, conditions and actions by passing their native pointers to the native
    /// trigger.
    /// </summary>
    unsafe public class GalaxyScenarioTrigger : IDisposable
    {
        /// <summary>
        /// The native trigger this wrapper owns; null when Native.New returned null.
        /// </summary>
        Iron.GalaxyScenarioTrigger* entity;

        /// <summary>
        /// Constructs new native memory from _entity; the block is freed again if Construct throws.
        /// </summary>
        public GalaxyScenarioTrigger(Iron.GalaxyScenarioTrigger* _entity)
        {
            Iron.GalaxyScenarioTrigger* memory = (Iron.GalaxyScenarioTrigger*)Native.New(1600);
            try
            {
                entity = memory != null ? Native.Construct(memory, _entity) : null;
            }
            catch
            {
                Native.Delete(memory);
                throw;
            }
        }

        public GalaxyScenarioTrigger()
        {
            Iron.GalaxyScenarioTrigger* memory = (Iron.GalaxyScenarioTrigger*)Native.New(1600);
            try
            {
                entity = memory != null ? Native.Construct(memory) : null;
            }
            catch
            {
                Native.Delete(memory);
                throw;
            }
        }

        /// <summary>
        /// Runs Native.Destruct on the object before Native.Delete frees its memory, whereas the
        /// condition and asteroid wrappers lower LiveObjectCount and free without Destruct.
        /// </summary>
        private void ReleaseEntity()
        {
            Iron.GalaxyScenarioTrigger* current = entity;
            if (current != null)
            {
                Native.Destruct(current);
                Native.Delete(current);
            }
        }

        public Iron.GalaxyScenarioTrigger* ToUnmanagedPtr()
        {
            return entity;
        }

        /// <summary>
        /// Passes only the native pointer; what the trigger keeps of it is decided by the native
        /// addEvent. A null scenarioEvent throws NullReferenceException before native code is
        /// reached.
        /// </summary>
        public void AddEvent(GalaxyScenarioEvent scenarioEvent)
        {
            entity->addEvent(scenarioEvent.ToUnmanagedPtr());
        }

        /// <summary>
        /// Every read allocates a new wrapper with its own native memory built from the trigger's
        /// events field, so the caller owns and disposes each returned object.
        /// </summary>
        public GalaxyScenarioEvent events
        {
            get
            {
                return new GalaxyScenarioEvent(&entity->events);
            }
        }

        /// <summary>
        /// Passes the condition's native pointer, which carries its type and typeWrite fields; a
        /// null condition throws before the native call.
        /// </summary>
        public void AddCondition(GalaxyScenarioCondition condition)
        {
            entity->addCondition(condition.ToUnmanagedPtr());
        }

        /// <summary>
        /// Passes the action's native pointer to the native addAction; a null action throws
        /// NullReferenceException.
        /// </summary>
        public void AddAction(GalaxyScenarioAction action)
        {
            entity->addAction(action.ToUnmanagedPtr());
        }

        /// <summary>
        /// Release happens only when disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseEntity();
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }

    unsafe public partial class GalaxyScenarioEntity : IDisposable
    {
        /// <summary>
        /// The native entity this wrapper owns; null when Native.New returned null.
        /// </summary>
        Iron.GalaxyScenarioEntity* entity;

        /// <summary>
        /// Constructs new native memory from _entity; on a throwing Construct the block is freed
        /// and the exception rethrown.
        /// </summary>
        public GalaxyScenarioEntity(Iron.GalaxyScenarioEntity* _entity)
        {
            Iron.GalaxyScenarioEntity* memory = (Iron.GalaxyScenarioEntity*)Native.New(1168);
            try
            {
                entity = memory != null ? Native.Construct(memory, _entity) : null;
            }
            catch
            {
                Native.Delete(memory);
                throw;
            }
        }

        public GalaxyScenarioEntity()
        {
            Iron.GalaxyScenarioEntity* memory = (Iron.GalaxyScenarioEntity*)Native.New(1168);
            try
            {
                entity = memory != null ? Native.Construct(memory) : null;
            }
            catch
            {
                Native.Delete(memory);
                throw;
            }
        }

        public Iron.GalaxyScenarioEntity* ToUnmanagedPtr()
        {
            return entity;
        }

        /// <summary>
        /// Read through the field's address as null-terminated text and written with Assign, as
        /// Owner is too.
        /// </summary>
        public string Type
        {
            get { return new string((char*)&entity->type); }
            set { entity->type.Assign(value); }
        }

        public string Owner
        {
            get { return new string((char*)&entity->owner); }
            set { entity->owner.Assign(value); }
        }

        /// <summary>
        /// X, Y and Z are the position values, stored as plain floats in the native fields.
        /// </summary>
        public float X
        {
            get { return entity->x; }
            set { entity->x = value; }
        }

        public float Y
        {
            get { return entity->y; }
            set { entity->y = value; }
        }

        public float Z
        {
            get { return entity->z; }
            set { entity->z = value; }
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Dispose(bool) is in GalaxyScenarioRelease.cs.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }

    unsafe public class GalaxyScenarioAsteroid : IDisposable
    {
        /// <summary>
        /// The native asteroid this wrapper owns; null when Native.New returned null.
        /// </summary>
        Iron.GalaxyScenarioAsteroid* asteroid;

        public GalaxyScenarioAsteroid(Iron.GalaxyScenarioAsteroid* _asteroid)
        {
            // Builds a copy of an existing native asteroid; the default constructor below builds
            // an empty one.
            Iron.GalaxyScenarioAsteroid* memory = (Iron.GalaxyScenarioAsteroid*)Native.New(196);
            try
            {
                asteroid = memory != null ? Native.Construct(memory, _asteroid) : null;
            }
            catch
            {
                Native.Delete(memory);
                throw;
            }
        }

        /// <summary>
        /// On a throwing Construct the block is freed before rethrowing.
        /// </summary>
        public GalaxyScenarioAsteroid()
        {
            Iron.GalaxyScenarioAsteroid* memory = (Iron.GalaxyScenarioAsteroid*)Native.New(196);
            try
            {
                asteroid = memory != null ? Native.Construct(memory) : null;
            }
            catch
            {
                Native.Delete(memory);
                throw;
            }
        }

        /// <summary>
        /// Lowers Native.LiveObjectCount by one and frees the block; does nothing when the pointer
        /// is null.
        /// </summary>
        private void ReleaseEntity()
        {
            Iron.GalaxyScenarioAsteroid* current = asteroid;
            if (current != null)
            {
                Native.LiveObjectCount--;
                Native.Delete(current);
            }
        }

        /// <summary>
        /// Returns the owned pointer itself; it must not be used after Dispose.
        /// </summary>
        public Iron.GalaxyScenarioAsteroid* ToUnmanagedPtr()
        {
            return asteroid;
        }

        /// <summary>
        /// Stored directly in the native field; nothing here checks for negative or zero values.
        /// </summary>
        public int MaxRefineryCount
        {
            get { return asteroid->maxRefineryCount; }
            set { asteroid->maxRefineryCount = value; }
        }

        public float ExtractionRate
        {
            get { return asteroid->extractionRate; }
            set { asteroid->extractionRate = value; }
        }

        public float RefineryRate
        {
            get { return asteroid->refineryRate; }
            set { asteroid->refineryRate = value; }
        }

        public float X
        {
            get { return asteroid->x; }
            set { asteroid->x = value; }
        }

        public float Y
        {
            get { return asteroid->y; }
            set { asteroid->y = value; }
        }

        public float Z
        {
            get { return asteroid->z; }
            set { asteroid->z = value; }
        }

        public string Type
        {
            // Gets the character pointer through Iron.EntityDefName.GetValue instead of reading
            // the field's address directly as the other wrappers do; the setter still uses Assign.
            get { return new string(Iron.EntityDefName.GetValue(&asteroid->type)); }
            set { asteroid->type.Assign(value); }
        }

        /// <summary>
        /// Release happens only when disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseEntity();
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
