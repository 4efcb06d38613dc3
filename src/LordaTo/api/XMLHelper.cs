using System.Xml;

namespace LordaTo.api
{
    public class XMLHelper
    {
        /// <summary>The first node of the file that the XPath selects, or null.</summary>
        public static XmlNode GetXmlNodeByXpath(string xmlFileName, string xpath)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(xmlFileName);
            return xmlDoc.SelectSingleNode(xpath);
        }
    }
}
