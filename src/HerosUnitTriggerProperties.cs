/*
 * Carries no data: `Clone` returns a new empty instance and both external methods do nothing, so
 * this type adds no bytes to a stream and reads none.
 */
using CommonAI.Zone;
using CommonLang.Property;
using CommonLang.IO.Attribute;
using CommonLang.IO;

namespace HerosCommon.Plugins
{
    [MessageType(655367)]
    [Desc("被动触发器属性")]
    public class HerosUnitTriggerProperties : IUnitTriggerProperties
    {
        public HerosUnitTriggerProperties()
        {}

        public override string ToString()
        {
            return "Heros 被动触发器扩展属性";
        }

        public object Clone()
        {
            return new HerosUnitTriggerProperties();
        }

        /// <summary>
        /// Any field added later must be written here, read back in `ReadExternal` in the same
        /// order, and copied in `Clone`.
        /// </summary>
        public  void WriteExternal(IOutputStream output)
        {
        }

        public void ReadExternal(IInputStream input)
        {
        }
    }

}
