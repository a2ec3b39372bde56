// Stand-in for the outside library AZClientTools: the settings key tree (read from Settings.xml),
// the globals object and the workspace connection (which loads Workspace.xml into memory).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace AZClientTools
{
    public enum Hive
    {
        HiveNear,
        HiveAll
    }

    public enum AZWorkspaceStatus
    {
        AZDISCONNECTED,
        AZCONNECTED
    }

    internal static class DataFiles
    {
        // The data files are copied next to this assembly.
        internal static string PathOf(string fileName)
        {
            return Path.Combine(Path.GetDirectoryName(typeof(DataFiles).Assembly.Location), fileName);
        }
    }

    public class Key
    {
        private XElement m_element;

        internal Key(XElement element)
        {
            m_element = element;
            Hive = Hive.HiveAll;
        }

        public Hive Hive { get; set; }

        public SubKeyIndex SubKey
        {
            get { return new SubKeyIndex(m_element); }
        }

        public ValueIndex Value
        {
            get { return new ValueIndex(m_element); }
        }

        public List<Key> SubKeys
        {
            get
            {
                List<Key> keys = new List<Key>();
                foreach (XElement child in m_element.Elements("Key"))
                {
                    keys.Add(new Key(child));
                }
                return keys;
            }
        }

        // Names below the root, joined with a backslash.
        public string ShortPath
        {
            get
            {
                List<string> names = new List<string>();
                for (XElement e = m_element; e.Parent != null; e = e.Parent)
                {
                    names.Insert(0, (string)e.Attribute("Name"));
                }
                return string.Join("\\", names);
            }
        }
    }

    public class KeyClass : Key
    {
        // The root key; the settings file is read fresh each time.
        public KeyClass() : base(XDocument.Load(DataFiles.PathOf("Settings.xml")).Root)
        {
        }
    }

    public class SubKeyIndex
    {
        private XElement m_element;

        internal SubKeyIndex(XElement element)
        {
            m_element = element;
        }

        // The child key of that name, or an empty key when missing.
        public Key this[string name]
        {
            get
            {
                XElement child = m_element.Elements("Key").FirstOrDefault(e => (string)e.Attribute("Name") == name);
                return new Key(child ?? new XElement("Key"));
            }
        }
    }

    public class ValueIndex
    {
        private XElement m_element;

        internal ValueIndex(XElement element)
        {
            m_element = element;
        }

        // The value text, or "" when missing.
        public string this[string name]
        {
            get
            {
                XElement value = m_element.Elements("Value").FirstOrDefault(e => (string)e.Attribute("Name") == name);
                return value == null ? "" : value.Value;
            }
        }
    }

    public class Globals
    {
        public string Version
        {
            get { return (string)XDocument.Load(DataFiles.PathOf("Settings.xml")).Root.Attribute("Version"); }
        }

        public void ShowErrorDialog(string text, string where, string title)
        {
            MessageBox.Show(text + Environment.NewLine + where, title);
        }

        // Sign-in stand-in: every sign-in is accepted without a dialog.
        public bool ShowLogonDialog(AZWorkspace workspace, long handle)
        {
            return true;
        }

        public void ConnectWorkspaceUsingMoniker(AZWorkspace workspace, string moniker)
        {
            workspace.Moniker = moniker;
        }
    }

    public class GlobalsClass : Globals
    {
    }

    public class AZWorkspace
    {
        private XDocument m_document;

        public AZWorkspace()
        {
            Status = AZWorkspaceStatus.AZDISCONNECTED;
        }

        public string Application { get; set; }

        public string AuthProtocol { get; set; }

        public string BusinessServer { get; set; }

        public string Moniker { get; set; }

        public string Workspace { get; set; }

        public AZWorkspaceStatus Status { get; set; }

        public void Connect()
        {
            m_document = XDocument.Load(DataFiles.PathOf("Workspace.xml"));
            Workspace = (string)m_document.Root.Attribute("Name");
            Status = AZWorkspaceStatus.AZCONNECTED;
        }

        public void Close()
        {
            m_document = null;
            Status = AZWorkspaceStatus.AZDISCONNECTED;
        }

        // The root element of the loaded workspace data.
        internal XElement Data
        {
            get { return m_document.Root; }
        }

        internal void Save()
        {
            m_document.Save(DataFiles.PathOf("Workspace.xml"));
        }

        // The object with that OID, or null.
        internal XElement FindObject(int oid)
        {
            return Data.Elements("Object").FirstOrDefault(e => (int)e.Attribute("OID") == oid);
        }
    }

    public class AZWorkspaceClass : AZWorkspace
    {
    }
}
