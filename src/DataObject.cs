/*
 * Holds one named value as text together with its unit label. All three start as empty strings and
 * are read and written through Name, Value and Units, or set together by SetValues.
 */
namespace ABECostMapper
{
    public class DataObject
    {
        private string Variable;
        private string ValString;
        private string UnitLabel;


        public DataObject()
        {
            Variable = "";
            ValString = "";
            UnitLabel = "";
        }

        public string Name
        {
            get { return Variable; }
            set { Variable = value; }
        }
        public string Value
        {
            get { return ValString; }
            set { ValString = value; }
        }
        public string Units
        {
            get { return UnitLabel; }
            set { UnitLabel = value; }
        }

        /// <summary>
        /// Replaces all three fields at once, taking the name, the value and the unit in that
        /// order.
        /// </summary>
        public void SetValues(string sName, string sValue, string sUnit)
        {
            Variable = sName;
            ValString = sValue;
            UnitLabel = sUnit;

        }

    }
}
