/*
 * Bundles a player UUID, a scene ID and two opaque byte payloads into one message whose read order
 * mirrors its write order.
 */
using CommonLang.IO;
using CommonLang.IO.Attribute;
using CommonLang.Log;
using CommonLang.Protocol;

namespace HerosCommon.BattleMessage
{
    [MessageType(35587)]
    public class BattleCompleteR2B : IMessage
    {
        public string PlayerUUID;
        public int SceneID;
        public byte[] BattleCompleteC2R_bin;
        public byte[] HerosUnitData_bin;

        private int messageID;

        public int MessageID
        {
            get { return messageID; }
            set { messageID = value; }
        }

        public void WriteExternal(IOutputStream output)
        {
            output.PutUTF(this.PlayerUUID);
            output.PutS32(SceneID);
            // On the wire the unit data bytes come before the battle-log bytes, which is the
            // reverse of the field declaration order, and ReadExternal matches this order.
            output.PutBytes(this.HerosUnitData_bin);
            output.PutBytes(this.BattleCompleteC2R_bin);
        }

        public void ReadExternal(IInputStream input)
        {
            this.PlayerUUID = input.GetUTF();
            SceneID = input.GetS32();
            this.HerosUnitData_bin = input.GetBytes();
            this.BattleCompleteC2R_bin = input.GetBytes();
        }
    }
}
