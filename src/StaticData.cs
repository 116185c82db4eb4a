/*
 * Keeps the state that the main window and pages share for the whole process. LoadInfo saves a
 * string-to-string dictionary to LoadInfo.inf in the current directory as XML. The XML is a files
 * root with file elements holding key and value attributes, and Load rebuilds fileDic from that
 * file. StaticData holds the current file name, I/O streams, editing flags, the text read from
 * magic.conf, the single LoadInfo instance that MainWindow loads at startup, and the version
 * string that the version check compares.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace AssemblyLanguageIDE
{
    [Serializable]
    public class LoadInfo
    {
        /// <summary>
        /// Public and reassignable, so Save and Load both allow for it being null.
        /// </summary>
        public Dictionary<string, string> fileDic;

        public LoadInfo()
        {
            fileDic = new Dictionary<string, string>();
        }

        public void Save()
        {
            String fileName = Directory.GetCurrentDirectory() + "//LoadInfo.inf";
            // FileMode.Create truncates an existing file, so entries removed from fileDic do not
            // survive a save.
            FileStream fStream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite);
            XmlWriter writer = XmlWriter.Create(fStream);
            writer.WriteStartElement("files");
            if (fileDic != null)
            {
                foreach (KeyValuePair<string, string> pair in fileDic)
                {
                    writer.WriteStartElement("file");
                    writer.WriteAttributeString("key", pair.Key);
                    writer.WriteAttributeString("value", pair.Value);
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
            // XmlWriter.Create(Stream) leaves the stream open by default. Closing the writer
            // flushes the XML, and the stream still has to be closed after it.
            writer.Close();
            fStream.Close();
        }
        public void Load()
        {
            if (fileDic != null)
                fileDic.Clear();
            // A missing file yields an empty dictionary rather than an error.
            if (!File.Exists(Directory.GetCurrentDirectory() + "//LoadInfo.inf"))
                fileDic = new Dictionary<string, string>();
            else
            {
                String fileName = Directory.GetCurrentDirectory() + "//LoadInfo.inf";
                FileStream fStream = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.ReadWrite);
                fileDic = new Dictionary<string, string>();
                try
                {
                    XmlDocument doc = new XmlDocument();
                    // With no resolver, external DTDs and entities are not fetched while parsing.
                    doc.XmlResolver = null;
                    doc.Load(fStream);
                    // Only direct children of the root named file are read. The indexer lets a
                    // later duplicate key overwrite an earlier one. A missing attribute reads as
                    // an empty string, and malformed XML throws before the loop, leaving fileDic
                    // empty.
                    foreach (XmlElement node in doc.DocumentElement.SelectNodes("file"))
                        fileDic[node.GetAttribute("key")] = node.GetAttribute("value");
                }
                catch (XmlException) { }
                fStream.Close();
            }
        }
    }


    public static class StaticData
    {
        private static string currentFileName;
        public static string CurrentFileName
        {
            get { return currentFileName; }
            set { currentFileName = value; }
        }

        private static FileStream outputStream;
        public static FileStream OutputStream
        {
            get { return outputStream; }
            set { outputStream = value; }
        }

        private static FileStream inputStream;
        public static FileStream InputStream
        {
            get { return inputStream; }
            set { inputStream = value; }
        }

        // 将类设为静态，不允许外部通过new类的方式从外部获得超过其原有实例意外的的可能性
        public const string version = "0.3";
        public static string confString = "";
        /// <summary>
        /// The one shared instance; MainWindow's constructor calls Load on it before building the
        /// UI.
        /// </summary>
        public static LoadInfo loadInfo = new LoadInfo();
        /// <summary>
        /// isEditing and notSaved together decide whether MainWindow prompts to save on closing.
        /// </summary>
        public static bool isEditing = false, notSaved = false, isInit = true, saveFirstCall = true;
        public static string openedString = "";
    }
}
