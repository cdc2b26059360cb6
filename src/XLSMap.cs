/*
 * Converts the template-to-level-to-HerosUnitData map to and from two formats, a binary stream and
 * an XML document. The save and load methods of each format must stay in step. The binary loader
 * reads fields in exactly the order SaveToBin writes them, and the XML loader expects the element
 * and attribute names SaveToXml produces.
 */
using System;
using CommonAI.Zone;
using CommonLang;
using System.IO;
using CommonLang.IO;
using System.Xml;
using CommonLang.Xml;

namespace HerosCommon.Plugins
{
    public static class XLSMap
    {
        /// <summary>
        /// Written first in the binary format. LoadFromBin compares against it and returns an empty
        /// map on a mismatch.
        /// </summary>
        const String FileHeader = "HerosUnitDataMap";

        public static void SaveToBin(HashMap<int, HashMap<int, HerosUnitData>> usedXCSV, Stream stream)
        {
            OutputStream os = new OutputStream(stream, TemplateManager.MessageCodec);

            // The count is the total number of level entries across all templates, not the number
            // of templates, because the loader runs one iteration per entry. For example, two
            // templates with 3 and 5 levels give 8.
            int size = 0;
            foreach (var levels in usedXCSV.Values)
            {
                size += levels.Count;
            }

            os.PutUTF(FileHeader);
            os.PutS32(size);
            foreach (var unitID in usedXCSV.Keys)
            {
                HashMap<int, HerosUnitData> levels = usedXCSV[unitID];
                foreach (var level in levels.Keys)
                {
                    HerosUnitData data = levels[level];
                    // A label for each entry, which LoadFromBin reads and ignores. The two IDs
                    // written after it carry the map keys.
                    os.PutUTF(String.Format("Unit:{0}({1})", unitID, level));
                    os.PutS32(unitID);
                    os.PutS32(level);
                    // The record order is label, unit ID, level, then the data itself.
                    data.WriteExternal(os);
                }
            }
        }

        public static HashMap<int, HashMap<int, HerosUnitData>> LoadFromBin(Stream stream)
        {
            HashMap<int, HashMap<int, HerosUnitData>> ret = new HashMap<int, HashMap<int, HerosUnitData>>();

            InputStream ios = new InputStream(stream, TemplateManager.MessageCodec);
            String header = ios.GetUTF();
            if (String.Equals(header, FileHeader))
            {
                int len = ios.GetS32();
                for (int i = 0; i < len; i++)
                {
                    String fileName = ios.GetUTF();
                    int unitID = ios.GetS32();
                    int level = ios.GetS32();

                    HerosUnitData data = new HerosUnitData();
                    data.ReadExternal(ios);
                    // An inner map is created on first use of a unit ID, so the entries for one
                    // unit need not be next to each other.
                    HashMap<int, HerosUnitData> t = ret.Get(unitID);
                    if (t == null)
                    {
                        t = new HashMap<int, HerosUnitData>();
                        ret.Put(unitID, t);
                    }
                    t.Put(level, data);
                }
            }

            return ret;
        }

        public static void SaveToXml(HashMap<int, HashMap<int, HerosUnitData>> usedXCSV, Stream stream)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("root");
            foreach (var target in usedXCSV.Keys)
            {
                HashMap<int, HerosUnitData> values = usedXCSV[target];
                foreach (var lv in values.Keys)
                {
                    HerosUnitData value = values[lv];
                    // One element per template and level, with both keys stored as attributes and
                    // the data serialized into a single child node.
                    XmlElement element = doc.CreateElement("element");
                    element.SetAttribute("TemplateID", target.ToString());
                    element.SetAttribute("Level", lv.ToString());

                    XmlElement node = doc.CreateElement("node");
                    XmlUtil.ObjectToXmlElement(node, value);
                    element.AppendChild(node);
                    root.AppendChild(element);
                }
            }
            doc.AppendChild(root);
            XmlUtil.SaveXML(stream, doc, false);
        }

        public static HashMap<int, HashMap<int, HerosUnitData>> LoadFromXml(Stream stream)
        {
            HashMap<int, HashMap<int, HerosUnitData>> ret = new HashMap<int, HashMap<int, HerosUnitData>>();

            XmlDocument doc = XmlUtil.LoadXML(stream, false);
            XmlElement root = doc.DocumentElement;
            // Each child of the root is cast to XmlElement and must carry TemplateID and Level as
            // integers. int.Parse throws on a missing or non-numeric value.
            foreach (XmlElement element in root.ChildNodes)
            {
                int target = int.Parse(element.GetAttribute("TemplateID"));
                int lv = int.Parse(element.GetAttribute("Level"));

                // Only the first child is read, matching the single node that SaveToXml writes.
                XmlElement node = element.FirstChild as XmlElement;
                HerosUnitData data = XmlUtil.ObjectFromXmlElement(node, typeof(HerosUnitData)) as HerosUnitData;
                HashMap<int, HerosUnitData> t = ret.Get(target);
                if (t == null)
                {
                    t = new HashMap<int, HerosUnitData>();
                    ret.Put(target, t);
                }
                t.Put(lv, data);
            }

            return ret;
        }
    }
}
