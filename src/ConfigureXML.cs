/*
 * Edits XML files in place. UpdataXmlValue checks that the file exists, loads it, hands the
 * document's top-level nodes to a subclass's UpdateValue, and saves only if that override set
 * Result to true. Result and Message carry the status, written by both the base class and the
 * overrides. Config rewrites the value attribute of a node with a matching key and reads
 * appSettings. LangRenXML writes or reads the text of a named child under a LangRen root. Callers
 * set FilePath and the subclass properties before calling a Set or Get method.
 */
using System;
using System.IO;
using System.Xml;

using System.Configuration;


namespace LR.ConfigureXML
{
    public abstract class XML
    {
        private bool _bResult;
        private string _sMessage;
        private string _sFilePath;
        private string _sNodeName;

        public bool Result
        {
            get { return _bResult; }
            set { _bResult = value; }
        }

        public string Message
        {
            get { return _sMessage; }
            set { _sMessage = value; }
        }

        public string FilePath
        {
            get { return _sFilePath; }
            set { _sFilePath = value; }
        }

        public string NodeName
        {
            get { return _sNodeName; }
            set { _sNodeName = value; }
        }

        /// <summary>
        /// Sets Result from whether the file is present; when it is absent, Message also gets a
        /// fixed text naming the path.
        /// </summary>
        private void FileExist(string FileName)
        {
            if (!File.Exists(FileName))
            {
                _sMessage = "XML格式文件(" + FileName + ")不存在";
                _bResult = false;
            }
            else
            {
                _bResult = true;
            }
        }

        public abstract void UpdateValue(XmlNodeList nodeList);

        public void UpdataXmlValue()
        {
            FileExist(_sFilePath);
            if (Result == false)
                return;
            // FileExist left Result true; it is cleared so the override can report a match by
            // setting it back to true.
            _bResult = false;
            try
            {
                XmlDocument document = new XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities that the file
                // refers to.
                document.XmlResolver = null;
                document.Load(_sFilePath);
                UpdateValue(document.ChildNodes);
                // An exception goes to the catch below, so failure here means no matching node;
                // the file is then not saved.
                if (_bResult == false)
                {
                    _sMessage = "节点不存在";
                    return;
                }
                document.Save(_sFilePath);
                _bResult = true;
            }
            catch (Exception e)
            {
                _sMessage = e.Message;
                _bResult = false;
            }
        }
    }

    /// <summary>
    /// App.config文件
    /// </summary>
    public sealed class Config : XML
    {
        private string _sKey;
        private string _sValue;

        public string Key
        {
            get { return _sKey; }
            set { _sKey = value; }
        }

        public string Value
        {
            get { return _sValue; }
            set { _sValue = value; }
        }

        /// <summary>
        /// Walks the tree depth-first, recursing into every node's children. Once Result is true,
        /// each remaining loop exits at its next pass, so only the first matching node in document
        /// order changes; later nodes with the same key are left as they were.
        /// </summary>
        public override void UpdateValue(XmlNodeList nodeList)
        {
            foreach (XmlNode node in nodeList)
            {
                if (Result == true)
                    break;
                if (node.Name == NodeName)
                {
                    // A node with the right name but no "key" attribute (a connection string entry,
                    // say) is skipped; the matching node without a "value" attribute throws here,
                    // and the exception becomes the Message in UpdataXmlValue.
                    if (node.Attributes.GetNamedItem("key") != null && node.Attributes.GetNamedItem("key").Value == Key)
                    {
                        node.Attributes.GetNamedItem("value").Value = Value;
                        Result = true;
                    }
                }
                UpdateValue(node.ChildNodes);
            }
        }

        /// <summary>
        /// Uses the NodeName, Key, Value and FilePath set beforehand; on false, Message holds the
        /// reason.
        /// </summary>
        public bool SetConfigValue()
        {
            UpdataXmlValue();
            return Result;
        }

        /// <summary>
        /// 读取节点
        /// </summary>
        /// <param name="key">节点名称</param>
        /// <returns>节点的值</returns>
        public static string GetConfigValue(string key)
        {
            // Returned when the key is absent: the indexer then yields null, ToString throws, and
            // the empty catch keeps this text.
            string value = "对不起，应用程序配置文件节点出现异常，请修复！";
            try
            {
                value = ConfigurationManager.AppSettings[key].ToString();
            }
            catch { }
            return value;
        }
    }

    /// <summary>
    /// LangRen文件
    /// </summary>
    public sealed class LangRenXML : XML
    {
        private string _sName;
        private string _sInnerText;

        public string Name
        {
            get { return _sName; }
            set { _sName = value; }
        }

        public string InnerText
        {
            get { return _sInnerText; }
            set { _sInnerText = value; }
        }

        public bool SetLangRenInnerText()
        {
            UpdataXmlValue();
            return Result;
        }

        /// <summary>
        /// Reaches the document through the first top-level node's parent and scans only direct
        /// children of a LangRen root, skipping comments and changing just the first name match.
        /// Without that root, SelectSingleNode returns null and the exception becomes Message in
        /// UpdataXmlValue.
        /// </summary>
        public override void UpdateValue(XmlNodeList nodeList)
        {
            foreach (XmlNode node in nodeList.Item(0).ParentNode.SelectSingleNode("LangRen").ChildNodes)
            {
                if (node.NodeType != XmlNodeType.Comment && node.Name == _sName)
                {
                    node.InnerText = _sInnerText;
                    Result = true;
                    break;
                }
            }
        }

        /// <summary>
        /// 获取文件文字
        /// </summary>
        /// <returns></returns>
        public bool GetLangRenInnerText()
        {
            // Cleared first, so that a missing name gives false whatever an earlier call left.
            Result = false;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(FilePath);

                // The same lookup, read-only: the found text lands in InnerText and nothing is
                // saved. No FileExist check runs, so a missing file surfaces as an exception
                // message.
                foreach (XmlNode node in doc.SelectSingleNode("LangRen").ChildNodes)
                {
                    if ((node.NodeType != XmlNodeType.Comment) && (node.Name == Name))
                    {
                        _sInnerText = node.InnerText;
                        Result = true;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                Message = e.Message;
                Result = false;
            }
            return Result;
        }
    }
}
