// Stand-in for the outside library ABEITSServer: the cost tool's reader. It reads and writes
// projects, scenarios and cost items in CostProjects.xml beside this assembly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace ABEITSServer
{
    public class DataVal
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public string Units { get; set; }
    }

    public interface IAZCostReader
    {
        int InitReader(string project, string scenario);
        int Count();
        string Item(int i);
        string UniqueIdentifier(int i);
        string TagNumber(int i);
        string ClassName(int i);
        string ItemDescrip(int i);
        Dictionary<string, string> PopulateObjectDescriptions();
        bool Data(ref string uniqueID, string name, string className, bool isNew, string[] data, List<string> errors);
        Dictionary<string, DataVal> Results(string uniqueID, short option);
        int RunEvaluation(Array uniqueIDs);
        bool HasResults();
        bool Rename(string uniqueID, string newName);
        bool Remove(string uniqueID);
        void Terminate();
    }

    public class ITSReader : IAZCostReader
    {
        private XDocument m_doc;
        private XElement m_scenario;

        private static string DataFile()
        {
            return Path.Combine(Path.GetDirectoryName(typeof(ITSReader).Assembly.Location), "CostProjects.xml");
        }

        private static string LogFile()
        {
            return Environment.GetEnvironmentVariable("TEMP") + "\\cost-az.log";
        }

        private void Save()
        {
            m_doc.Save(DataFile());
        }

        private List<XElement> Items()
        {
            return m_scenario.Elements("Item").ToList();
        }

        private XElement FindItem(string uniqueID)
        {
            return m_scenario.Elements("Item").FirstOrDefault(e => (string)e.Attribute("UniqueID") == uniqueID);
        }

        private XElement FindClass(string className)
        {
            return m_doc.Root.Elements("Class").FirstOrDefault(e => (string)e.Attribute("Name") == className);
        }

        public int InitReader(string project, string scenario)
        {
            if (File.Exists(LogFile()))
            {
                File.Delete(LogFile());
            }
            m_doc = XDocument.Load(DataFile());
            m_scenario = m_doc.Root.Elements("Project")
                .Where(p => (string)p.Attribute("Name") == project)
                .Elements("Scenario")
                .FirstOrDefault(s => (string)s.Attribute("Name") == scenario);
            return m_scenario == null ? -1 : 1;
        }

        public int Count()
        {
            return Items().Count;
        }

        public string Item(int i)
        {
            return (string)Items()[i - 1].Attribute("Name");
        }

        public string UniqueIdentifier(int i)
        {
            return (string)Items()[i - 1].Attribute("UniqueID");
        }

        public string TagNumber(int i)
        {
            return (string)Items()[i - 1].Attribute("Tag");
        }

        public string ClassName(int i)
        {
            return (string)Items()[i - 1].Attribute("Class");
        }

        public string ItemDescrip(int i)
        {
            return (string)Items()[i - 1].Attribute("Description");
        }

        public Dictionary<string, string> PopulateObjectDescriptions()
        {
            Dictionary<string, string> descriptions = new Dictionary<string, string>();
            foreach (XElement c in m_doc.Root.Elements("Class"))
            {
                descriptions[(string)c.Attribute("Name")] = (string)c.Attribute("Description");
            }
            return descriptions;
        }

        public bool Data(ref string uniqueID, string name, string className, bool isNew, string[] data, List<string> errors)
        {
            XElement item;
            if (isNew)
            {
                if (FindClass(className) == null)
                {
                    errors.Add(name + ": " + className + " is not a known class");
                    return false;
                }
                int maxID = 0;
                foreach (XElement e in m_doc.Descendants("Item"))
                {
                    int id;
                    if (int.TryParse((string)e.Attribute("UniqueID"), out id) && id > maxID)
                    {
                        maxID = id;
                    }
                }
                uniqueID = (maxID + 1).ToString();
                item = new XElement("Item",
                    new XAttribute("UniqueID", uniqueID),
                    new XAttribute("Name", name),
                    new XAttribute("Tag", name),
                    new XAttribute("Class", className),
                    new XAttribute("Description", ""),
                    new XAttribute("Evaluated", "false"));
                m_scenario.Add(item);
            }
            else
            {
                item = FindItem(uniqueID);
                if (item == null)
                {
                    return false;
                }
            }
            string itemClass = (string)item.Attribute("Class");
            XElement cls = FindClass(itemClass);
            List<string> accepted = new List<string>();
            if (cls != null)
            {
                accepted = cls.Elements("Input").Select(e => (string)e.Attribute("Name")).ToList();
            }
            for (int i = 0; i + 2 < data.Length; i += 3)
            {
                string inputName = data[i];
                if (!accepted.Contains(inputName))
                {
                    string error = (string)item.Attribute("Name") + ": " + inputName + " is not an input of " + itemClass;
                    errors.Add(error);
                    File.AppendAllText(LogFile(), error + Environment.NewLine);
                    continue;
                }
                XElement input = item.Elements("Input").FirstOrDefault(e => (string)e.Attribute("Name") == inputName);
                if (input == null)
                {
                    input = new XElement("Input", new XAttribute("Name", inputName));
                    item.Add(input);
                }
                input.Value = data[i + 1];
                input.SetAttributeValue("Units", data[i + 2]);
            }
            Save();
            return true;
        }

        public Dictionary<string, DataVal> Results(string uniqueID, short option)
        {
            Dictionary<string, DataVal> results = new Dictionary<string, DataVal>();
            XElement item = FindItem(uniqueID);
            if (item == null)
            {
                return results;
            }
            foreach (XElement r in item.Elements("Result"))
            {
                string name = (string)r.Attribute("Name");
                DataVal val = new DataVal { Name = name, Value = r.Value, Units = (string)r.Attribute("Units") };
                XElement input = item.Elements("Input").FirstOrDefault(e => (string)e.Attribute("Name") == name);
                if (input != null)
                {
                    bool useInput = false;
                    if (option == 1)
                    {
                        useInput = true;
                    }
                    else if (option == 2)
                    {
                        double number;
                        bool isZero = double.TryParse(input.Value, out number) && number == 0;
                        useInput = input.Value != "" && !isZero;
                    }
                    if (useInput)
                    {
                        val.Value = input.Value;
                        val.Units = (string)input.Attribute("Units");
                    }
                }
                results[name] = val;
            }
            return results;
        }

        public int RunEvaluation(Array uniqueIDs)
        {
            int count = 0;
            foreach (object id in uniqueIDs)
            {
                XElement item = FindItem(Convert.ToString(id));
                if (item != null)
                {
                    item.SetAttributeValue("Evaluated", "true");
                    count++;
                }
            }
            Save();
            return count;
        }

        public bool HasResults()
        {
            return m_scenario.Elements("Item").Any(e => (string)e.Attribute("Evaluated") == "true");
        }

        public bool Rename(string uniqueID, string newName)
        {
            XElement item = FindItem(uniqueID);
            if (item == null)
            {
                return false;
            }
            item.SetAttributeValue("Name", newName);
            Save();
            return true;
        }

        public bool Remove(string uniqueID)
        {
            XElement item = FindItem(uniqueID);
            if (item == null)
            {
                return false;
            }
            item.Remove();
            Save();
            return true;
        }

        public void Terminate()
        {
            m_doc = null;
            m_scenario = null;
        }
    }
}
