using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace ABECostMapper
{
    /// <summary>
    /// Collects what went wrong in the transfers as a tree: one node per object written, with the
    /// exception text and the warnings and errors of the workspace's check under it.
    /// </summary>
    public class frmReport : Form
    {
        internal TreeView tvwErrors = new TreeView();

        public frmReport()
        {
            Button cmdClose = new Button();

            Text = "Transfer Report";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(520, 340);

            tvwErrors.SetBounds(10, 10, 500, 285);
            tvwErrors.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            cmdClose.Text = "Close";
            cmdClose.DialogResult = DialogResult.OK;
            cmdClose.SetBounds(435, 305, 75, 25);
            cmdClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            Controls.AddRange(new Control[] { tvwErrors, cmdClose });
            AcceptButton = cmdClose;
            CancelButton = cmdClose;
        }

        // True when the report holds anything.
        public bool HasErrors
        {
            get { return tvwErrors.Nodes.Count > 0; }
        }

        public void Clear()
        {
            tvwErrors.Nodes.Clear();
        }

        /// <summary>
        /// Adds a node for the object when the check XML holds a warning or an error, or when
        /// there is an exception text; otherwise adds nothing.
        /// </summary>
        public void FormatXMLError(string strErrors, string strException, string strApplication, string strOID, string strName, string strDescription)
        {
            TreeNode objNode = new TreeNode(strDescription + ": " + strApplication + " " + strName + " (OID " + strOID + ")");

            if (strException != "")
            {
                objNode.Nodes.Add(new AZError { Desc = strException }.getNode());
            }

            if ((strErrors != null) && (strErrors.Contains("AZError") || strErrors.Contains("AZWarning")))
            {
                try
                {
                    string strXML = Utilities.ValidateXML(ref strErrors);
                    Check objCheck = (Check)new XmlSerializer(typeof(Check)).Deserialize(new StringReader(strXML));

                    foreach (Diagram d in objCheck.Diagram)
                    {
                        AddCheckNode(objNode, d.getNode(), d.AZWarning, d.AZError);
                    }
                    foreach (Graphic g in objCheck.Graphic)
                    {
                        AddCheckNode(objNode, g.getNode(), g.AZWarning, g.AZError);
                    }
                    foreach (Connectivity c in objCheck.Connectivity)
                    {
                        AddCheckNode(objNode, c.getNode(), c.AZWarning, c.AZError);
                    }
                }
                catch (InvalidOperationException)
                {
                    // Not readable as check XML: the text itself is the error.
                    objNode.Nodes.Add(new AZError { Desc = strErrors }.getNode());
                }
            }

            if (objNode.Nodes.Count > 0)
            {
                tvwErrors.Nodes.Add(objNode);
                objNode.ExpandAll();
            }
        }

        // Adds the checked item's node with its warnings and errors, each text once.
        private void AddCheckNode(TreeNode objNode, TreeNode objCheckNode, List<AZWarning> colWarnings, List<AZError> colErrors)
        {
            foreach (AZWarning w in colWarnings.Distinct())
            {
                objCheckNode.Nodes.Add(w.getNode());
            }
            foreach (AZError e in colErrors.Distinct())
            {
                objCheckNode.Nodes.Add(e.getNode());
            }
            if (objCheckNode.Nodes.Count > 0)
            {
                objNode.Nodes.Add(objCheckNode);
            }
        }
    }
}
