/*
 * Frees the native engine record behind an event, action or entity wrapper. ReleaseEntity acts
 * only when the wrapper's entity pointer is set: it lowers Native.LiveObjectCount and then deletes
 * the record. For events and entities, Dispose releases only when disposing is true, so a call
 * with false leaves the record in place.
 */
namespace Ixlelia.Galaxy
{
    unsafe public partial class GalaxyScenarioEvent
    {
        private void ReleaseEntity()
        {
            Iron.GalaxyScenarioEvent* current = entity;
            if (current != null)
            {
                // The tests compare this count before and after using wrappers to see that every
                // record was freed.
                Native.LiveObjectCount--;
                Native.Delete(current);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseEntity();
            }
        }
    }

    unsafe public partial class GalaxyScenarioAction
    {
        private void ReleaseEntity()
        {
            Iron.GalaxyScenarioAction* current = entity;
            if (current != null)
            {
                Native.LiveObjectCount--;
                Native.Delete(current);
            }
        }
    }

    unsafe public partial class GalaxyScenarioEntity
    {
        private void ReleaseEntity()
        {
            Iron.GalaxyScenarioEntity* current = entity;
            if (current != null)
            {
                Native.LiveObjectCount--;
                Native.Delete(current);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseEntity();
            }
        }
    }
}
