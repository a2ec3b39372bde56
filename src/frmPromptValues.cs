/*
 * Fills a list of values side by side through DisplayResults and can name the object with
 * ContextTitle. The caller shows the form modally, then reads ReturnCode and the Checked flags of
 * the same PromptValues list it passed in. The form keeps a reference to that list, not a copy, so
 * flags written on OK are seen by the caller.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ABECostMapper
{
    /// <summary>
    /// Lets the user choose which database values the tool values replace. OK writes each row's
    /// check back into its PromptValues and makes ReturnCode 1; Cancel makes it 0.
    /// </summary>
    public class frmPromptValues : Form
    {
        private ListView lvwValues = new ListView();
        private List<PromptValues> m_colPrompt = new List<PromptValues>();
        /// <summary>
        /// Stays 0 unless OK is clicked, so Escape, Cancel and the close box all return 0.
        /// </summary>
        private int m_nReturnCode = 0;

        public frmPromptValues()
        {
            Button cmdOK = new Button();
            Button cmdCancel = new Button();

            Text = "Refresh Values";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(560, 300);

            lvwValues.View = View.Details;
            lvwValues.CheckBoxes = true;
            lvwValues.FullRowSelect = true;
            lvwValues.SetBounds(10, 10, 540, 245);
            lvwValues.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lvwValues.Columns.Add("Name", 140);
            lvwValues.Columns.Add("Database Value", 110);
            lvwValues.Columns.Add("Database Unit", 80);
            lvwValues.Columns.Add("Tool Value", 110);
            lvwValues.Columns.Add("Tool Unit", 80);

            cmdOK.Text = "OK";
            cmdOK.SetBounds(390, 265, 75, 25);
            cmdOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            // OK has no DialogResult of its own. Its handler copies the ticks and then sets the
            // form's DialogResult, which closes the modal form.
            cmdOK.Click += new EventHandler(cmdOK_Click);
            cmdCancel.Text = "Cancel";
            cmdCancel.DialogResult = DialogResult.Cancel;
            cmdCancel.SetBounds(475, 265, 75, 25);
            cmdCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            Controls.AddRange(new Control[] { lvwValues, cmdOK, cmdCancel });
            AcceptButton = cmdOK;
            CancelButton = cmdCancel;
        }

        // Names the object whose values are refreshed in the caption.
        public void ContextTitle(ref string strName)
        {
            Text = "Refresh Values - " + strName;
        }

        // One checkable row per value.
        public void DisplayResults(ref List<PromptValues> colPrompt)
        {
            // The row order follows the list order, and cmdOK_Click relies on that.
            m_colPrompt = colPrompt;
            lvwValues.Items.Clear();
            foreach (PromptValues p in colPrompt)
            {
                ListViewItem lstItem = lvwValues.Items.Add(p.Name);
                lstItem.SubItems.Add(p.DataBaseValue);
                lstItem.SubItems.Add(p.DataBaseUnit);
                lstItem.SubItems.Add(p.ToolValue);
                lstItem.SubItems.Add(p.ToolUnit);
                lstItem.Checked = p.Checked;
            }
        }

        public int ReturnCode()
        {
            return m_nReturnCode;
        }

        // True when at least one row is checked.
        public bool IsElementSelectedFlex
        {
            // Reads the list's flags, which hold the user's ticks only after OK. Before OK it
            // reflects the values the caller passed in.
            get { return m_colPrompt.Exists(p => p.Checked); }
        }

        private void cmdOK_Click(object sender, EventArgs e)
        {
            // Row i is matched to element i by index. If DisplayResults was never called, the list
            // is empty and nothing is copied.
            for (int i = 0; i < m_colPrompt.Count; i++)
            {
                m_colPrompt[i].Checked = lvwValues.Items[i].Checked;
            }
            m_nReturnCode = 1;
            DialogResult = DialogResult.OK;
        }
    }
}
