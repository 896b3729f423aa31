// Stand-in for the game's native engine (Iron): the records that the Ixlelia wrappers point at,
// with the fields they read and write. It is not the engine.
namespace Iron
{
    /// <summary>
    /// Engine text: a null-terminated UTF-16 buffer.
    /// </summary>
    unsafe public struct FixedString
    {
        public const int Capacity = 256;
        public fixed char chars[Capacity];

        public void Assign(string value)
        {
            fixed (char* text = chars)
            {
                Copy(text, Capacity, value);
            }
        }

        internal static void Copy(char* text, int capacity, string value)
        {
            int length = System.Math.Min(value.Length, capacity - 1);
            for (int i = 0; i < length; i++)
            {
                text[i] = value[i];
            }
            text[length] = '\0';
        }
    }

    /// <summary>
    /// Name of an entity definition, read through GetValue.
    /// </summary>
    unsafe public struct EntityDefName
    {
        public const int Capacity = 64;
        public fixed char chars[Capacity];

        public static char* GetValue(EntityDefName* name)
        {
            return name->chars;
        }

        public void Assign(string value)
        {
            fixed (char* text = chars)
            {
                FixedString.Copy(text, Capacity, value);
            }
        }
    }

    public struct TriggerConditionType
    {
        public enum Enum { }
    }

    public struct ICORenamePlayerResult
    {
        public enum Enum
        {
            Success = 0,
            InvalidName = 1,
            DuplicateName = 2,
            UnknownFailure = -1
        }
    }

    public struct GalaxyScenarioEvent
    {
        public FixedString paramStdFxdString;
        public FixedString paramStdFxdString_2nd;
        public FixedString typeWrite;
        public int paramInt;
        public int paramInt_2;
        public float paramFloat;
    }

    public struct GalaxyScenarioCondition
    {
        public TriggerConditionType.Enum type;
        public FixedString typeWrite;
    }

    public struct GalaxyScenarioAction
    {
        public FixedString paramStdFxdString;
        public FixedString paramStdFxdString_2nd;
        public FixedString paramStdFxdString_3rd;
        public FixedString typeWrite;
        public int paramInt;
        public int paramInt_2;
        public float paramFloat;
    }

    unsafe public struct GalaxyScenarioTrigger
    {
        public GalaxyScenarioEvent events;
        public int conditionCount;
        public int actionCount;

        public void addEvent(GalaxyScenarioEvent* scenarioEvent)
        {
            events = *scenarioEvent;
        }

        public void addCondition(GalaxyScenarioCondition* condition)
        {
            conditionCount++;
        }

        public void addAction(GalaxyScenarioAction* action)
        {
            actionCount++;
        }
    }

    public struct GalaxyScenarioEntity
    {
        public FixedString type;
        public FixedString owner;
        public float x;
        public float y;
        public float z;
    }

    public struct GalaxyScenarioAsteroid
    {
        public EntityDefName type;
        public int maxRefineryCount;
        public float extractionRate;
        public float refineryRate;
        public float x;
        public float y;
        public float z;
    }
}
