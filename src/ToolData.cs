/*
 * Holds the settings for one tool interface: a name, whether it can expand, a server object
 * string, and the names of its input and results interfaces. All strings start empty and CanExpand
 * starts false. Each property simply reads and writes one private field with no checks.
 */
namespace ABECostMapper
{
    public class ToolData
    {
        private string InterfaceName;
        private bool ExpandFlag;
        private string ActiveXObj;
        private string InputName;
        private string ResultsName;

        public ToolData()
        {
            InterfaceName = "";
            ExpandFlag = false;
            ActiveXObj = "";
            InputName = "";
            ResultsName = "";
        }
        /// <summary>
        /// Backed by the InterfaceName field.
        /// </summary>
        public string Name
        {
            get
            {
                return InterfaceName;
            }
            set
            {
                InterfaceName = value;
            }
        }

        public bool CanExpand
        {
            get
            {
                return ExpandFlag;
            }
            set
            {
                ExpandFlag = value;
            }
        }

        /// <summary>
        /// Backed by the ActiveXObj field and stored as a plain string.
        /// </summary>
        public string Server
        {
            get
            {
                return ActiveXObj;
            }
            set
            {
                ActiveXObj = value;
            }
        }

        public string InputInterface
        {
            get
            {
                return InputName;
            }
            set
            {
                InputName = value;
            }
        }

        public string ResultsInterface
        {
            get
            {
                return ResultsName;
            }
            set
            {
                ResultsName = value;
            }
        }
    }
}
