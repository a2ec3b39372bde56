// Stand-in for the outside library AZCMappingSvcs: the mapping service that reads and writes cases,
// class maps and object values in the workspace data loaded by AZClientTools.AZWorkspace.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using AZClientTools;

namespace AZCMappingSvcs
{
    public class Main
    {
        // object[1..2, 1..n]: row 1 the case ID, row 2 the case name.
        public Array get_Cases(AZWorkspace ws)
        {
            List<XElement> cases = ws.Data.Elements("Case").ToList();
            Array result = OneBased(typeof(object), 2, cases.Count);
            for (int i = 0; i < cases.Count; i++)
            {
                result.SetValue((int)cases[i].Attribute("ID"), 1, i + 1);
                result.SetValue((string)cases[i].Attribute("Name"), 2, i + 1);
            }
            return result;
        }

        public int CreateCase(AZWorkspace ws, string name)
        {
            int id = NextID(ws.Data.Elements("Case"), "ID");
            ws.Data.Add(new XElement("Case", new XAttribute("ID", id), new XAttribute("Name", name)));
            ws.Save();
            return id;
        }

        // string[1..k]: the cost classes the workspace class maps to.
        public Array ApplicationClasses(AZWorkspace ws, string application, string usage, string mode, string zyqadClass, string errors)
        {
            return ToOneBased(MappedClasses(ws, "ZyqadClass", zyqadClass, "CostClass"));
        }

        // string[1..k]: the workspace classes the cost class maps to.
        public Array ZyqadClasses(AZWorkspace ws, string application, string usage, string mode, string costClass, string errors)
        {
            return ToOneBased(MappedClasses(ws, "CostClass", costClass, "ZyqadClass"));
        }

        // object[1..4, 1..n]: OID, class, name and a string[] with the stored link in that case.
        public Array MappableObjects(AZWorkspace ws, string application, string usage, string mode, int caseID, string filter, object missing)
        {
            List<XElement> objects = ws.Data.Elements("Object")
                .Where(o => MappedClasses(ws, "ZyqadClass", (string)o.Attribute("Class"), "CostClass").Count > 0)
                .ToList();
            Array result = OneBased(typeof(object), 4, objects.Count);
            for (int i = 0; i < objects.Count; i++)
            {
                result.SetValue((int)objects[i].Attribute("OID"), 1, i + 1);
                result.SetValue((string)objects[i].Attribute("Class"), 2, i + 1);
                result.SetValue((string)objects[i].Attribute("Name"), 3, i + 1);
                result.SetValue(new string[] { LinkOf(objects[i], caseID) }, 4, i + 1);
            }
            return result;
        }

        // object[1..4, 1..n]: name, class, value and units of each value of the object in that case.
        public Array ReadView(AZWorkspace ws, string application, string usage, string appClass, int oid, int caseID, ref string errors, object missing)
        {
            XElement obj = ws.FindObject(oid);
            if (obj == null)
            {
                errors = "Unknown object OID " + oid;
                throw new ArgumentException(errors);
            }
            List<XElement> values = InCase(obj.Elements("Value"), caseID).ToList();
            Array result = OneBased(typeof(object), 4, values.Count);
            for (int i = 0; i < values.Count; i++)
            {
                result.SetValue((string)values[i].Attribute("Name"), 1, i + 1);
                result.SetValue((string)obj.Attribute("Class"), 2, i + 1);
                result.SetValue(values[i].Value, 3, i + 1);
                result.SetValue((string)values[i].Attribute("Units") ?? "", 4, i + 1);
            }
            return result;
        }

        // Rows of dataParts are [name, value, units]; DbName renames, RefName sets the link.
        public int WriteView(AZWorkspace ws, string application, string usage, string appClass, int oid, int caseID, string[,] dataParts, ref string errors)
        {
            string dbName = "";
            for (int i = 0; i < dataParts.GetLength(0); i++)
            {
                if (dataParts[i, 0] == "DbName")
                {
                    dbName = dataParts[i, 1] ?? "";
                }
            }

            XElement obj = null;
            string failure = null;
            if (oid == -1)
            {
                List<string> zyqadClasses = MappedClasses(ws, "CostClass", appClass, "ZyqadClass");
                if (zyqadClasses.Count == 0)
                {
                    failure = "No workspace class maps to cost class " + appClass;
                }
                else
                {
                    obj = new XElement("Object",
                        new XAttribute("OID", NextID(ws.Data.Elements("Object"), "OID")),
                        new XAttribute("Name", dbName),
                        new XAttribute("Class", zyqadClasses[0]));
                    ws.Data.Add(obj);
                }
            }
            else
            {
                obj = ws.FindObject(oid);
                if (obj == null)
                {
                    failure = "Unknown object OID " + oid;
                }
            }

            if (failure != null)
            {
                errors = Check(oid, dbName, failure);
                return 0;
            }

            for (int i = 0; i < dataParts.GetLength(0); i++)
            {
                string name = dataParts[i, 0];
                string value = dataParts[i, 1] ?? "";
                string units = dataParts.GetLength(1) > 2 ? dataParts[i, 2] ?? "" : "";
                if (name == "DbName")
                {
                    obj.SetAttributeValue("Name", value);
                }
                else if (name == "RefName")
                {
                    SetLink(obj, caseID, value);
                }
                else
                {
                    SetValue(obj, caseID, name, value, units);
                }
            }
            ws.Save();

            int written = (int)obj.Attribute("OID");
            errors = Check(written, (string)obj.Attribute("Name"), null);
            return written;
        }

        private static Array OneBased(Type type, int rows, int columns)
        {
            return Array.CreateInstance(type, new[] { rows, columns }, new[] { 1, 1 });
        }

        private static Array ToOneBased(List<string> items)
        {
            Array result = Array.CreateInstance(typeof(string), new[] { items.Count }, new[] { 1 });
            for (int i = 0; i < items.Count; i++)
            {
                result.SetValue(items[i], i + 1);
            }
            return result;
        }

        // The values of toAttr in the class map entries whose fromAttr equals fromValue.
        private static List<string> MappedClasses(AZWorkspace ws, string fromAttr, string fromValue, string toAttr)
        {
            return ws.Data.Elements("ClassMap")
                .Where(m => (string)m.Attribute(fromAttr) == fromValue)
                .Select(m => (string)m.Attribute(toAttr))
                .ToList();
        }

        private static IEnumerable<XElement> InCase(IEnumerable<XElement> elements, int caseID)
        {
            return elements.Where(e => (int)e.Attribute("Case") == caseID);
        }

        private static string LinkOf(XElement obj, int caseID)
        {
            XElement link = InCase(obj.Elements("Link"), caseID).FirstOrDefault();
            return link == null ? "" : link.Value;
        }

        private static void SetLink(XElement obj, int caseID, string uniqueID)
        {
            InCase(obj.Elements("Link"), caseID).Remove();
            if (uniqueID != "")
            {
                obj.Add(new XElement("Link", new XAttribute("Case", caseID), uniqueID));
            }
        }

        private static void SetValue(XElement obj, int caseID, string name, string value, string units)
        {
            XElement element = InCase(obj.Elements("Value"), caseID).FirstOrDefault(e => (string)e.Attribute("Name") == name);
            if (element == null)
            {
                element = new XElement("Value", new XAttribute("Case", caseID), new XAttribute("Name", name));
                obj.Add(element);
            }
            element.SetAttributeValue("Units", units);
            element.Value = value;
        }

        private static int NextID(IEnumerable<XElement> elements, string idAttr)
        {
            return elements.Select(e => (int)e.Attribute(idAttr)).DefaultIfEmpty(0).Max() + 1;
        }

        // The check XML: one Graphic for the object, holding an AZError when the write failed.
        private static string Check(int oid, string name, string failure)
        {
            XElement graphic = new XElement("Graphic", new XAttribute("OID", oid), new XAttribute("Name", name));
            if (failure != null)
            {
                graphic.Add(new XElement("AZError", new XAttribute("Desc", failure)));
            }
            return new XElement("Check", graphic).ToString(SaveOptions.DisableFormatting);
        }
    }

    public class MainClass : Main
    {
    }
}
