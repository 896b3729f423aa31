/*
 * Holds one trigger step as five public strings, an action, condition or event kind plus two
 * targets and two parameters, and shows them as one line.
 */
using System.Windows.Forms;
using System.Drawing.Design;

namespace GalaxyForge
{
    public class TriggerPart
    {

        public string actionConditionEvent;
        public string targetA;
        public string targetB;
        public string paramX;
        public string paramY;


        public TriggerPart()
        {
            actionConditionEvent = "NOT YET DEFINED";
            targetA = "";
            targetB = "";
            paramX = "";
            paramY = "";
        }

        /// <summary>
        /// Joins all five fields with single spaces, so a new part reads "NOT YET DEFINED" followed
        /// by four spaces.
        /// </summary>
        public override string ToString()
        {
            return
                actionConditionEvent + " " +
                targetA + " " +
                targetB + " " +
                paramX + " " +
                paramY;
        }
    }

}
