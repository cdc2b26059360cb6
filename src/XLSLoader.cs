/*
 * Holds unit data per template and level, loaded once from a data directory and copied into panel
 * data on request. LoadInRuntime tries the binary units file, falls back to the XML file, and
 * throws if neither resource yields data. SetUnitProp then reads the map filled by whichever
 * loader succeeded.
 */
using System;
using System.Runtime;
using System.IO;
using CommonLang.IO;
using CommonLang;
using CommonLang.Log;
namespace HerosCommon.Plugins
{
    public class XLSLoader
    {
        /// <summary>
        /// The outer key is the template ID and the inner key is the level. The field is null until
        /// a load succeeds.
        /// </summary>
        private HashMap<int, HashMap<int, HerosUnitData>> UnitXLS;
        private Logger log = LoggerFactory.GetLogger("Heros XLSLoader");

        public XLSLoader()
        {
        }
        /// <summary>
        /// Binary is tried first, so when both files exist the XML file is never read.
        /// </summary>
        public void LoadInRuntime(String data_dir)
        {
            if (LoadUnitsBin(data_dir + "/xls/units.xml.bin"))
                return;

            if (LoadUnitsXml(data_dir + "/xls/units.xml"))
                return;

            throw new Exception("Can not read units data from : " + data_dir + "/xls/units.xml");
        }

        private bool LoadUnitsBin(String path)
        {
            byte[] data = Resource.LoadData(path);
            // A null result means the resource could not be read, which lets the caller try the
            // next format.
            if (data == null)
            {
                return false;
            }
            else
            {
                using (var ms = new MemoryStream(data))
                {
                    // A stream whose header does not match still yields an empty map, and this
                    // method still returns true.
                    UnitXLS = XLSMap.LoadFromBin(ms);
                }

                return true;
            }
        }

        private bool LoadUnitsXml(String path)
        {
            byte[] data = Resource.LoadData(path);
            if (data == null)
            {
                return false;
            }
            else
            {
                using (var ms = new MemoryStream(data))
                {
                    UnitXLS = XLSMap.LoadFromXml(ms);
                }
                return true;
            }
        }

        /// <summary>
        /// Looks up the template, then the level. On a hit, the stored data is copied into prop and
        /// the method returns true. An unknown level logs an error, while an unknown template or an
        /// unloaded map returns false silently.
        /// </summary>
        public bool SetUnitProp(int templateID, int level, ref HerosUnitData prop)
        {
            if (UnitXLS != null)
            {
                HashMap<int, HerosUnitData> levels = UnitXLS.Get(templateID);
                if (levels != null)
                {
                    HerosUnitData data = levels.Get(level);
                    if (data != null)
                    {
                        data.CopyToPanelData(prop);
                        return true;
                    }
                    else
                    {
                        log.Error(String.Format("单位技能表读取错误 XLS : {0} Lv{1}", templateID, level));
                    }
                }
            }

            return false;
        }
    }
}
