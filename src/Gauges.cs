/*
 * Keeps an in-memory list of GaugeItem entries and persists it to Gauges.xml in the folder of the
 * running assembly. SaveGauges writes a configuration element holding one appSettings element with
 * one add element per gauge. LoadGauges reads back the children of the root's first child node,
 * which in a file written here is that appSettings element. A shared static instance exists, but
 * the constructor is public; every instance keeps its own list while reading and writing the same
 * file.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Reflection;
using System.IO;

namespace JalveNix
{
    public class Gauges
    {
        private static readonly Gauges instance = new Gauges();

        public static Gauges Instance
        {
            get { return instance; }
        }

        private List<GaugeItem> aList;

        public Gauges()
        {
            aList = new List<GaugeItem>();
        }

        #region Public Properties

        public GaugeItem this[int index]
        {
            get { return aList[index]; }
            set { aList[index] = value; }
        }

        /// <summary>
        /// Linear scan with case-sensitive string equality; returns the first match when names
        /// repeat and -1 when none match, so callers must check before indexing.
        /// </summary>
        public int IndexOfGauge(string gaugeName)
        {
            for (int i = 0; i < aList.Count; i++)
            {
                if (aList[i].Name == gaugeName)
                {
                    return i;
                }
            }
            return -1;
        } 
        #endregion Public Properties

        #region Public Methods
        /// <summary>
        /// A missing file is ignored and exceptions from parsing or from any entry are caught and
        /// discarded, so Count is the only way a caller sees what was loaded.
        /// </summary>
        public void LoadGauges()
        {
            string filePath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            filePath += @"\Gauges.xml";

            if (File.Exists(filePath))
            {
                XmlDocument xdoc = new XmlDocument();
                // With no resolver, external DTDs and entities named in the file are not fetched.
                xdoc.XmlResolver = null;

                try
                {
                    xdoc.Load(filePath);

                    XmlElement rootNode = xdoc.DocumentElement;
                    if (rootNode.ChildNodes.Count > 0)
                    {
                        // Only the root's first child is read, so entries must sit in that
                        // element, as SaveGauges lays them out.
                        XmlNodeList childNodes = rootNode.ChildNodes.Item(0).ChildNodes;
                        // Cleared only after the file has parsed, so a missing or unreadable file
                        // keeps the current list. A bad entry stops the load, keeping the entries
                        // read before it; a gauge is listed only once its entry has been read.
                        aList.Clear();
                        for (int i = 0; i < childNodes.Count; i++)
                        {
                            GaugeItem aGauge = new GaugeItem();
                            aGauge.LoadFromNodeList(childNodes.Item(i));
                            aList.Add(aGauge);
                        }
                    }
                }
                catch 
                {
                }
            }
        }

        public void SaveGauges()
        {
            string filePath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            filePath += @"\Gauges.xml";

            // The file is created or overwritten as soon as the writer is constructed, before any
            // element is written.
            XmlTextWriter tw = new XmlTextWriter(filePath, System.Text.Encoding.UTF8);

            tw.WriteStartDocument();

            tw.WriteStartElement("configuration");
            tw.WriteStartElement("appSettings");
            for (int i = 0; i < aList.Count; i++)
            {
                tw.WriteStartElement("add");
                aList[i].SaveToNodeList(tw);
                tw.WriteEndElement();
            }
            tw.WriteEndElement();
            tw.WriteEndElement();
            // The two WriteEndElement calls above close appSettings and configuration; Close then
            // flushes and closes the file.
            tw.Close();
        }

        /// <summary>
        /// The new item is already in the list with null strings and type gt456, the enum's zero
        /// value, until the caller fills it in.
        /// </summary>
        public GaugeItem Add()
        {
            GaugeItem aGauge = new GaugeItem();
            this.aList.Add(aGauge);
            return aGauge;
        }

        public void Delete(int index)
        {
            this.aList.RemoveAt(index);
        }

        public int Count
        {
            get { return this.aList.Count; }
        }

        public void Clear()
        {
            this.aList.Clear();
        }
        #endregion Public Methods
    }
}
