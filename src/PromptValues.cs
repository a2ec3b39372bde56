using System;
namespace ABECostMapper
{
    /// <summary>
    /// One row of the refresh prompt, comparing a database value and unit with the tool value and
    /// unit. All strings start empty, not null.
    /// </summary>
    public class PromptValues
    {
        public string Name;
        public string DataBaseValue; 		// Value of the item in the Database
        public string DataBaseUnit;		// Units of the item in the Database
        public string ToolValue; 			// Value of the item in the Tool
        public string ToolUnit; 			// Units of the item in the Tool
        public bool Checked;	// Boolean to demonstrate whether the user wants this item refreshed

        public PromptValues()
        {
            DataBaseValue = "";
            DataBaseUnit = "";
            ToolValue = "";
            ToolUnit = "";
            Name = "";
            Checked = false;
        }
    }
}
