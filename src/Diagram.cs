/*
 * Describes checked diagrams, graphics and connectivities, read from XML under a Check root, and
 * turns each one, or each of its warnings and errors, into a Windows Forms tree node. Diagram,
 * Graphic and Connectivity each hold an OID, a Name and lists of AZWarning and AZError children,
 * and choose their node icon from how serious the worst child is. Only the node text differs:
 * Diagram adds a prefix and the other two use the bare Name. AZWarning and AZError compare by
 * their description text alone.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Collections.Generic;
namespace ABECostMapper
{
    /// <summary>
    /// Root of the check results: the diagrams, graphics and connectivities that were checked.
    /// </summary>
    [XmlRoot("Check")]
    public class Check
    {
        /// <summary>
        /// Because XmlElement is on a list, repeated Diagram, Graphic and Connectivity elements sit
        /// directly under Check with no wrapping element, and each one becomes a list item.
        /// </summary>
        [XmlElement("Diagram")]
        public List<Diagram> Diagram { get; set; }
        [XmlElement("Graphic")]
        public List<Graphic> Graphic { get; set; }
        [XmlElement("Connectivity")]
        public List<Connectivity> Connectivity { get; set; }
    }

    /// <summary>
    /// Checked diagram whose node text is prefixed so it stands apart from graphics and
    /// connectivities in the tree.
    /// </summary>
    public class Diagram
    {
        [XmlAttribute("OID")]
        public string OID { get; set; }
        [XmlAttribute("Name")]
        public string Name { get; set; }
        [XmlElement("AZWarning")]
        public List<AZWarning> AZWarning { get; set; }
        [XmlElement("AZError")]
        public List<AZError> AZError { get; set; }

        public string getStrImage()
        {
            // Errors outrank warnings. For example, 1 error and 3 warnings gives "PfdFail", 0
            // errors and 2 warnings gives "Warn", and none of either gives "Pfd".
            if (AZError.Count > 0)
            { return "PfdFail"; }
            else if (AZWarning.Count > 0)
            { return "Warn"; }
            else { return "Pfd"; }
        }

        public string getName()
        {
            // For example, a Name of "Main" gives the text "Diagram - Main".
            return "Diagram" + " - " + Name;
        }

        public System.Windows.Forms.TreeNode getNode()
        {
            TreeNode node = new TreeNode(getName());
            node.ImageKey = getStrImage();
            // The selected image is set to the same key so the icon does not change when the user
            // selects the node.
            node.SelectedImageKey = node.ImageKey;
            return node;
        }
    }

    /// <summary>
    /// Same shape, XML mapping and images as Diagram, but the node text is the bare Name.
    /// </summary>
    public class Graphic
    {
        [XmlAttribute("OID")]
        public string OID { get; set; }
        [XmlAttribute("Name")]
        public string Name { get; set; }
        [XmlElement("AZWarning")]
        public List<AZWarning> AZWarning { get; set; }
        [XmlElement("AZError")]
        public List<AZError> AZError { get; set; }

        public string getStrImage()
        {
            if (AZError.Count > 0)
            { return "PfdFail"; }
            else if (AZWarning.Count > 0)
            { return "Warn"; }
            else { return "Pfd"; }
        }

        public string getName()
        {
            return Name;
        }

        public System.Windows.Forms.TreeNode getNode()
        {
            TreeNode node = new TreeNode(getName());
            node.ImageKey = getStrImage();
            node.SelectedImageKey = node.ImageKey;
            return node;
        }
    }

    /// <summary>
    /// Checked connectivity, built like Graphic: the node text is the bare Name and the icon
    /// follows the same rule of errors first, then warnings.
    /// </summary>
    public class Connectivity
    {
        [XmlAttribute("OID")]
        public string OID { get; set; }
        [XmlAttribute("Name")]
        public string Name { get; set; }
        [XmlElement("AZWarning")]
        public List<AZWarning> AZWarning { get; set; }
        [XmlElement("AZError")]
        public List<AZError> AZError { get; set; }

        public string getStrImage()
        {
            
            if (AZError.Count > 0)
            { return "PfdFail"; }
            else if (AZWarning.Count > 0)
            { return "Warn"; }
            else { return "Pfd"; }
        }

        public string getName()
        {
            return Name;
        }

        public System.Windows.Forms.TreeNode getNode()
        {
            TreeNode node = new TreeNode(getName());
            node.ImageKey = getStrImage();
            node.SelectedImageKey = node.ImageKey;
            return node;
        }
    }

    public class AZWarning : IEquatable<AZWarning>
    {
        [XmlAttribute("Desc")]
        public string Desc { get; set; }

        public string getStrImage()
        {
            return "AZWarning";
        }

        public string getName()
        {
            return Desc;
        }

        public System.Windows.Forms.TreeNode getNode()
        {
            TreeNode node = new TreeNode(getName());
            node.ImageKey = getStrImage();
            node.SelectedImageKey = node.ImageKey;
            return node;
        }

        /// <summary>
        /// Two warnings are equal when their Desc strings match. Because GetHashCode also hashes
        /// Desc, hash-based collections such as HashSet or Distinct merge warnings that share a
        /// description.
        /// </summary>
        public bool Equals(AZWarning other)
        {
            return this.getName() == other.getName();
        }

        public override int GetHashCode()
        {
            return this.getName().GetHashCode();
        }
    }

    /// <summary>
    /// Error entry built like AZWarning: it has its own icon key, and equality and hashing depend
    /// only on Desc.
    /// </summary>
    public class AZError : IEquatable<AZError>
    {
        [XmlAttribute("Desc")]
        public string Desc { get; set; }

        public string getStrImage()
        {
            return "AZError";
        }

        public string getName()
        {
            return Desc;
        }

        public System.Windows.Forms.TreeNode getNode()
        {
            TreeNode node = new TreeNode(getName());
            node.ImageKey = getStrImage();
            node.SelectedImageKey = node.ImageKey;
            return node;
        }

        public bool Equals(AZError other)
        {
            return this.getName() == other.getName();
        }

        public override int GetHashCode()
        {
            return this.getName().GetHashCode();
        }
    }
}
