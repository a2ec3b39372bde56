// Stand-in for the outside library AZCGenericSvcs: generic workspace services (object class lookup
// and the rule engine) over the workspace data loaded by AZClientTools.AZWorkspace.
using System;
using System.Xml.Linq;
using AZClientTools;

namespace AZCGenericSvcs
{
    public class Main
    {
        public string ObjectClass(AZWorkspace ws, int oid)
        {
            XElement obj = ws.FindObject(oid);
            if (obj == null)
            {
                throw new ArgumentException("Unknown object OID " + oid);
            }
            return (string)obj.Attribute("Class");
        }

        // The rule engine stand-in runs no rules; it only needs a connected workspace.
        public void RunKBRule(string ruleName, AZWorkspace ws, int handle, int a, int b, object lockObject)
        {
            if (ws == null || ws.Status != AZWorkspaceStatus.AZCONNECTED)
            {
                throw new InvalidOperationException("The workspace is not connected.");
            }
        }
    }
}
