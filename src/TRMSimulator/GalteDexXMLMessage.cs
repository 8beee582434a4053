/*
 * Reads and writes the XML form of GalteDex messages, one DOM for parsing and a separate one for
 * building. Reading starts with ReadMessageHeader, which parses the bytes and sets the class,
 * function group, function, sequence number and result code. A cursor then walks the tree: the
 * current container and the selected node inside it are shared by the Select, Find and Read calls,
 * and ReadContainerDown/ReadContainerUp move between levels. Writing starts with PrepareMessage,
 * which builds the root element. Insert and SetAttribute calls then add to the current write
 * container, InsertContainer/WriteContainerUp change level, and FinishMessage serialises the
 * result to UTF-8 bytes.
 */
using System;
using System.Text;
using System.Xml;
using System.IO;
using System.Globalization;
using TorteTia;

namespace TRMSimulator
{
    public class  GalteDexXMLMessage :
        GalteDexMessage
    {
        /// <summary>
        /// Parsed incoming document; replaced on every ReadMessageHeader call, so cursor fields
        /// refer to the latest message only.
        /// </summary>
        private XmlDocument xmlDocRead;			
        private XmlDocument xmlDocCreate;			
        private XmlElement xmlElRootRead;		
        /// <summary>
        /// Current read container; starts at the root and moves with
        /// ReadContainerDown/ReadContainerUp.
        /// </summary>
        private XmlElement xmlElRead;			
        /// <summary>
        /// Node chosen by the last Select/Find call; most read methods act on it and treat null as
        /// absent data.
        /// </summary>
        private XmlNode xmlNodeSelected;		
        /// <summary>
        /// Index of the selected node within the current container's ChildNodes, advanced by
        /// SelectNextChild.
        /// </summary>
        private int iterator;
        
        private XmlElement xmlElRootWrite;		
        /// <summary>
        /// Current write container that Insert and SetAttribute calls add to.
        /// </summary>
        private XmlElement xmlElWrite;			
        /// <summary>
        /// Maps the galtedex prefix for XPath lookups in the read document; rebuilt with each
        /// parse.
        /// </summary>
        private XmlNamespaceManager nsmgr;
        /// <summary>
        /// Fixed culture so numbers always use '.' as decimal separator whatever the machine
        /// locale.
        /// </summary>
        private CultureInfo ci = new CultureInfo("en-us");
        
        public GalteDexXMLMessage()
        {
            protocolType=ProtocolTypes.protGalteDexXML;
        }

        /// <summary>
        /// Returns false only on parse failure or a non-numeric ResultCode in a Response; an
        /// unknown root name still returns true with the class left as Illegal.
        /// </summary>
        public override bool ReadMessageHeader(byte[] msg)
        {
            readMessageClass = MessageDataClass.Illegal;
            try
            {
                string tmp = Encoding.UTF8.GetString(msg);
                DebugPrint.Print(14,"ReadXMLMessage: {0}", tmp);
                xmlDocRead = new XmlDocument();
                // With no resolver, references to external resources in the incoming XML are not
                // resolved.
                xmlDocRead.XmlResolver = null;
                nsmgr = new XmlNamespaceManager(xmlDocRead.NameTable);
                nsmgr.AddNamespace("galtedex", "www.six-payment-services.com/");
                xmlDocRead.Load(new StringReader(tmp));
                xmlElRootRead = xmlDocRead.DocumentElement;
                tmp = xmlElRootRead.Name;
                // Root names are matched both bare and with the galtedex prefix, so either form of
                // message is classified.
                if (tmp == "Request") readMessageClass = MessageDataClass.Request;
                else if (tmp == "Response") readMessageClass = MessageDataClass.Response;
                else if (tmp == "Notification") readMessageClass = MessageDataClass.Notification;
                else if (tmp == "galtedex:Request") readMessageClass = MessageDataClass.Request;
                else if (tmp == "galtedex:Response") readMessageClass = MessageDataClass.Response;
                else if (tmp == "galtedex:Notification") readMessageClass = MessageDataClass.Notification;

                tmp = xmlElRootRead.GetAttribute("FunctionGroup");
                readFunctionGroup = (GalteDexEnums.FunctionGroup)GalteDexXMLTranslation.GetEnum(GalteDexEnums.EnumType.FunctionGroup, tmp);

                tmp = xmlElRootRead.GetAttribute("Function");
                // The Function attribute is looked up in the enum type belonging to the group just
                // read, so the group must be parsed first.
                GalteDexEnums.EnumType et = GalteDexXMLTranslation.GetFunction(readFunctionGroup);
                readFunction = GalteDexXMLTranslation.GetEnum(et, tmp);

                tmp = xmlElRootRead.GetAttribute("SequenceNumber");
                // A missing or non-numeric sequence number is ignored here, leaving
                // readSequenceNumber at its previous value.
                try
                {
                    readSequenceNumber = Convert.ToInt32(tmp);
                }
                catch (Exception) { }
                if (readMessageClass == MessageDataClass.Response)
                {
                    tmp = xmlElRootRead.GetAttribute("ResultCode");
                    // Unlike the sequence number, a bad ResultCode throws to the outer catch and
                    // the method returns false.
                    readResultCode = Convert.ToInt32(tmp);
                }
                else
                {
                    readResultCode = -1;
                }
                // Reset the read cursor to the root so later Select calls start at the top.
                xmlElRead = xmlElRootRead;
                return true;
            }
            catch (Exception e)
            {
                DebugPrint.Print(1, "GalteDexXMLMessage:ReadMessage Error: {0}", e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Finds a direct child by XPath name relative to the current container; the container tag
        /// selects the container itself.
        /// </summary>
        public override bool Select(GalteDexEnums.Values valueTag)
        {
            if ((int)valueTag == containerValueTag)
            {
                xmlNodeSelected = xmlElRead;
                return true;
            }
            try
            {
                string tmp = GalteDexXMLTranslation.GetString(GalteDexEnums.EnumType.Values, (int)valueTag);
                // The bare XPath name matches only elements in no namespace, so a second try uses
                // the prefixed name through nsmgr.
                xmlNodeSelected = xmlElRead.SelectSingleNode(tmp);
                if (xmlNodeSelected == null)
                {
                    tmp = "galtedex:"+tmp;
                    xmlNodeSelected = xmlElRead.SelectSingleNode(tmp, nsmgr);
                }
                return xmlNodeSelected != null;
            }
            catch (Exception) { }
            xmlNodeSelected = null;
            return false;
        }

        /// <summary>
        /// Starts child iteration of the current container at index 0.
        /// </summary>
        public override bool SelectFirstChild()
        {
            xmlNodeSelected = xmlElRead.FirstChild;
            iterator = 0;
            if (xmlNodeSelected != null)
            {
                return true;
            }
            return false;
        }

        public override bool SelectNextChild()
        {
            iterator++;
            // Stops at ChildNodes.Count; the failing call clears the selection so FindNextChild's
            // loop ends.
            if (xmlElRead.ChildNodes.Count > iterator)
            {
                xmlNodeSelected = xmlElRead.ChildNodes[iterator];
                return true;
            }
            xmlNodeSelected = null;
            return false;
        }
        
        /// <summary>
        /// Scans children from the first for one whose qualified name equals the tag's name, with
        /// or without the galtedex prefix.
        /// </summary>
        public override bool FindFirstChild(GalteDexEnums.Values valueTag)
        {
            string tmp = GalteDexXMLTranslation.GetString(GalteDexEnums.EnumType.Values, (int)valueTag);
            if (SelectFirstChild())
            {
                if (xmlNodeSelected.Name == tmp)
                {
                    return true;
                }
                if (xmlNodeSelected.Name == "galtedex:"+tmp)
                {
                    return true;
                }
                return FindNextChild(valueTag);
            }
            return false;
        }

        public override bool FindNextChild(GalteDexEnums.Values valueTag)
        {
            string tmp = GalteDexXMLTranslation.GetString(GalteDexEnums.EnumType.Values, (int)valueTag);
            // Continues from the current position, so repeated calls return successive matching
            // siblings.
            while (xmlNodeSelected != null)
            {
                if (!(SelectNextChild())) return false;
                if (xmlNodeSelected.Name == tmp)
                {
                    return true;
                }
                if (xmlNodeSelected.Name == "galtedex:"+tmp)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Enters the selected node; it must be an element, otherwise the cast throws.
        /// </summary>
        public override bool ReadContainerDown()
        {
            if (xmlNodeSelected == null) return false;
            // The child index is stored as an attribute on the container being left so
            // ReadContainerUp can resume iteration after it.
            xmlElRead.SetAttribute("iterator", iterator.ToString());
            xmlElRead = (XmlElement)xmlNodeSelected;
            xmlNodeSelected = xmlElRead;
            return true;
        }
        
        /// <summary>
        /// Must follow a matching ReadContainerDown; at the root the parent is the document and the
        /// cast throws.
        /// </summary>
        public override bool ReadContainerUp()
        {
            xmlElRead = (XmlElement)xmlElRead.ParentNode;
            // Restores the saved index, so a following SelectNextChild continues with the sibling
            // after the container.
            iterator = Convert.ToInt32(xmlElRead.GetAttribute("iterator"));
            return true;
        }

        public override GalteDexEnums.Values SelectedGetTag()
        {
            if (xmlNodeSelected == null) return GalteDexEnums.Values.Unknown;
            string tmp = xmlNodeSelected.Name;
            if (tmp.StartsWith("galtedex:", StringComparison.Ordinal)) {
                // Strips the 9-character "galtedex:" prefix so prefixed and bare names map to the
                // same enum value.
                tmp = tmp.Substring(9);
            }
            return (GalteDexEnums.Values)GalteDexXMLTranslation.GetEnum(GalteDexEnums.EnumType.Values, tmp);
        }
        
        public override string SelectedReadString()
        {
            if (xmlNodeSelected != null)
            {
               // InnerText joins all descendant text, so a container yields the text of its whole
               // subtree.
               return xmlNodeSelected.InnerText;
            }
            return "";
        }
        
        public override bool HasAttribute(GalteDexEnums.Values valueTag)
        {
            if (xmlNodeSelected != null)
            {
                string tmp = GalteDexXMLTranslation.GetString(GalteDexEnums.EnumType.Values, (int)valueTag);
                try
                {
                    // A missing attribute gives null, and reading its Value throws; the catch
                    // turns this into false.
                    string ret = xmlNodeSelected.Attributes[tmp].Value;
                    return true;
                }
                catch { }
            }
            return false;
            
        }
        public override string ReadAttributeString(GalteDexEnums.Values valueTag)
        {
            if (xmlNodeSelected != null)
            {
                string tmp = GalteDexXMLTranslation.GetString(GalteDexEnums.EnumType.Values, (int)valueTag);
                try
                {
                    return xmlNodeSelected.Attributes[tmp].Value;
                }
                catch { }
            }
            return "";
        }

        public override int SelectedReadEnum(GalteDexEnums.EnumType et)
        {
            return GalteDexXMLTranslation.GetEnum(et, SelectedReadString());
        }
        
        public override int ReadAttributeEnum(GalteDexEnums.Values valueTag, GalteDexEnums.EnumType et)
        {
            return GalteDexXMLTranslation.GetEnum(et, ReadAttributeString(valueTag));
        }
        
        /// <summary>
        /// Non-numeric or empty content returns 0, indistinguishable from a real zero.
        /// </summary>
        public override int SelectedReadInt()
        {
            string tmp = SelectedReadString();
            try
            {
                return Convert.ToInt32(tmp);
            }
            catch { }
            return 0;
        }
        public override int ReadAttributeInt(GalteDexEnums.Values valueTag)
        {
            string tmp = ReadAttributeString(valueTag);
            try
            {
                return Convert.ToInt32(tmp);
            }
            catch { }
            return 0;
        }

        /// <summary>
        /// Returns the decimal value scaled by 10^exp as an integer, e.g. "12.34" with exp 2
        /// becomes 1234; parse failure or overflow returns 0.
        /// </summary>
        public override int SelectedReadFloat(int exp)
        {
            string tmpo = SelectedReadString();
            int ret = 0;
            try
            {
                double tmp = double.Parse(tmpo, ci);
                for (int i = 0; i < exp; i++)
                {
                    tmp *= 10;
                }
                // Convert.ToInt32 rounds to the nearest integer (ties to even), so digits beyond
                // exp are rounded, not cut off.
                ret = Convert.ToInt32(tmp);
            }
            catch { }
            return ret;
        }

        /// <summary>
        /// Same scaling as SelectedReadFloat, applied to an attribute of the selected node.
        /// </summary>
        public override int ReadAttributeFloat(GalteDexEnums.Values valueTag, int exp)
        {
            string tmpo = ReadAttributeString(valueTag);
            int ret = 0;
            try
            {
                double tmp = double.Parse(tmpo, ci);
                for (int i = 0; i < exp; i++)
                {
                    tmp *= 10;
                }
                ret = Convert.ToInt32(tmp);
            }
            catch { }
            return ret;
        }
        //
        //
        // ****************************************************************************
        // Write Methods ************
        // ****************************************************************************
        //
        public override void PrepareMessage(GalteDexEnums.FunctionGroup fg, int function)
        {
            // A new document per message discards anything built before; createMessageClass,
            // createSequenceNumber and createResultCode must be set first.
            xmlDocCreate = new XmlDocument();
            if (createMessageClass == MessageDataClass.Request)
            {
                xmlElRootWrite = xmlDocCreate.CreateElement("galtedex:Request", "www.six-payment-services.com/");
            }
            else if (createMessageClass == MessageDataClass.Response)
            {
                xmlElRootWrite = xmlDocCreate.CreateElement("galtedex:Response", "www.six-payment-services.com/");
            }
            else
            {
                // Any class other than Request or Response is written as a Notification.
                xmlElRootWrite = xmlDocCreate.CreateElement("galtedex:Notification", "www.six-payment-services.com/");
            }
            // Header attributes are created without a namespace, unlike the galtedex-prefixed
            // elements.
            XmlAttribute at = xmlDocCreate.CreateAttribute("FunctionGroup");
            at.Value = GalteDexXMLTranslation.GetString(GalteDexEnums.EnumType.FunctionGroup, (int)fg);
            xmlElRootWrite.Attributes.Append(at);
            at = xmlDocCreate.CreateAttribute("Function");
            GalteDexEnums.EnumType et = GalteDexXMLTranslation.GetFunction(fg);
            at.Value = GalteDexXMLTranslation.GetString(et, function);
            xmlElRootWrite.Attributes.Append(at);
            at = xmlDocCreate.CreateAttribute("SequenceNumber");
            at.Value = createSequenceNumber.ToString();
            xmlElRootWrite.Attributes.Append(at);
            // ResultCode is written only for responses, matching how ReadMessageHeader expects it.
            if (createMessageClass == MessageDataClass.Response)
            {
                at = xmlDocCreate.CreateAttribute("ResultCode");
                at.Value = createResultCode.ToString();
                xmlElRootWrite.Attributes.Append(at);
            }
            xmlDocCreate.AppendChild(xmlElRootWrite);
            // Writing starts at the root; InsertContainer moves this cursor down.
            xmlElWrite = xmlElRootWrite;
        }
        
        public override void InsertString(GalteDexEnums.Values valueTag, string text)
        {
            // The container tag writes the text into the current container instead of creating a
            // child element.
            if ((int)valueTag == containerValueTag)
            {
                xmlElWrite.InnerText = text;
                return;
            }
            XmlElement newNode;
            newNode = xmlDocCreate.CreateElement("galtedex", GalteDexXMLTranslation.GetString(GalteDexEnums.EnumType.Values, (int)valueTag), "www.six-payment-services.com/");
            // InnerXml parses the text as markup, so tags in it become child nodes.
            newNode.InnerXml = text;
            xmlElWrite.AppendChild(newNode);
        }
        
        public override void SetAttributeString(GalteDexEnums.Values valueTag, string text)
        {
            string tag = GalteDexXMLTranslation.GetString(GalteDexEnums.EnumType.Values, (int)valueTag);
            xmlElWrite.SetAttribute(tag, text);
        }
        public override void InsertInt(GalteDexEnums.Values valueTag, int ival)
        {
            string tmp = ival.ToString();
            InsertString(valueTag, tmp);
        }
        public override void SetAttributeInt(GalteDexEnums.Values valueTag, int ival)
        {
            string tmp = ival.ToString();
            SetAttributeString(valueTag, tmp);
        }
        /// <summary>
        /// Turns a scaled integer into a fixed-decimal string, e.g. 1234 with exp 2 gives 12.34
        /// formatted as "12.34".
        /// </summary>
        public override void InsertFloat(GalteDexEnums.Values valueTag, int ival, int exp)
        {
            double tmpi = ival;
            for (int i = 0; i < exp; i++)
            {
                tmpi = tmpi / 10;
            }
            // "F"+exp pads or rounds to exactly exp decimals, e.g. exp 0 gives "F0".
            string tmp = tmpi.ToString("F"+exp, ci);
            InsertString(valueTag, tmp);
        }
        public override void SetAttributeFloat(GalteDexEnums.Values valueTag, int ival, int exp)
        {
            double tmpi = ival;
            for (int i = 0; i < exp; i++)
            {
                tmpi = tmpi / 10;
            }
            string tmp = tmpi.ToString("F"+exp, ci);
            SetAttributeString(valueTag, tmp);
        }        
        public override void InsertEnum(GalteDexEnums.Values valueTag, GalteDexEnums.EnumType et, int e)
        {
            InsertString(valueTag, GalteDexXMLTranslation.GetString( et, e ));
        }
        
        public override void SetAttributeEnum(GalteDexEnums.Values valueTag, GalteDexEnums.EnumType et, int e)
        {
            SetAttributeString(valueTag, GalteDexXMLTranslation.GetString( et, e ));
        }        
        
        /// <summary>
        /// Each call must be balanced by WriteContainerUp, or later values land inside this
        /// container.
        /// </summary>
        public override void InsertContainer(GalteDexEnums.Values valueTag)
        {
            XmlElement newNode;
            newNode = xmlDocCreate.CreateElement("galtedex", GalteDexXMLTranslation.GetString(GalteDexEnums.EnumType.Values, (int)valueTag), "www.six-payment-services.com/");
            xmlElWrite.AppendChild(newNode);
            xmlElWrite = newNode;
        }

        public override void WriteContainerUp()
        {
            // The cast throws if called at the root, where the parent is the document.
            xmlElWrite = (XmlElement)xmlElWrite.ParentNode;
        }

        public override byte[] FinishMessage()
        {
            // This writer reports UTF-8, so the saved XML declaration names utf-8 instead of
            // StringWriter's default utf-16.
            StringWriterUtf8 stringWriter = new StringWriterUtf8();
            xmlDocCreate.Save(stringWriter);
            string tmp = stringWriter.ToString();
            DebugPrint.Print(14,"CreateXMLMessage: {0}", tmp);
            // GetBytes emits no byte-order mark, so the bytes start directly with the XML text.
            return Encoding.UTF8.GetBytes(tmp);
        }
    }
    /// <summary>
    /// StringWriter whose reported Encoding is UTF-8; only that property is changed.
    /// </summary>
    public class StringWriterUtf8 : System.IO.StringWriter
    {
        public override Encoding Encoding
        {
            get
            {
                return Encoding.UTF8;
            }
        }
    }
}
