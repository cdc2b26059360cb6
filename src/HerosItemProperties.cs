/*
 * Holds what an item carries: instant HP/MP restore amounts as absolute ints and percentage
 * floats, three buff template IDs to apply, server-side tag, template ID and money values, and two
 * effect resource names. `Clone` copies each field. `WriteExternal` and `ReadExternal` stream the
 * fields in declaration order with S32, F32 and UTF calls, so a field change must be made in all
 * three methods at the same position.
 */
using CommonLang.Property;
using CommonAI.Zone;
using CommonAI.Zone.Attributes;
using CommonLang.IO.Attribute;
using CommonLang.IO;

namespace HerosCommon.Plugins
{
    [Desc("道具属性")]
    [MessageType(655364)]
    public class HerosItemProperties : IItemProperties
    {
        [Desc("瞬间恢复HP绝对值", "恢复")]
        public int AddHP;

        [Desc("瞬间恢复MP绝对值", "恢复")]
        public int AddMP;

        /// <summary>
        /// The percentage restores are floats, unlike the int absolute restores, and go through
        /// `PutF32`/`GetF32`.
        /// </summary>
        [Desc("瞬间恢复HP百分比", "恢复")]
        public float AddHP_Pct;

        [Desc("瞬间恢复MP百分比", "恢复")]
        public float AddMP_Pct;

        /// <summary>
        /// The buff IDs use three fixed slots rather than a list, each tagged by `TemplateID` as a
        /// `BuffTemplate` reference. A fourth buff would need a new field plus matching lines in
        /// `Clone`, `WriteExternal` and `ReadExternal`.
        /// </summary>
        [TemplateID(typeof(BuffTemplate))]
        [Desc("增加一个BUFF", "BUFF")]
        public int AddBuffID_0;

        [TemplateID(typeof(BuffTemplate))]
        [Desc("增加一个BUFF", "BUFF")]
        public int AddBuffID_1;

        [TemplateID(typeof(BuffTemplate))]
        [Desc("增加一个BUFF", "BUFF")]
        public int AddBuffID_2;

        /// <summary>
        /// `QuestItemTag`, `ServerTemplateID` and `ServerMoney` are grouped under 服务器 (server). The
        /// strings in this class are streamed with `PutUTF`/`GetUTF`.
        /// </summary>
        [Desc("任务标志", "服务器")]
        public string QuestItemTag;

        [Desc("服务端道具模板ID", "服务器")]
        public int ServerTemplateID;

        [Desc("服务端金币", "服务器")]
        public int ServerMoney;

        /// <summary>
        /// Both effect fields carry `ResourceID`, marking them as resource names. Per `Desc`, they
        /// are the effect shown while picking the item up and the effect shown once it has been
        /// picked up.
        /// </summary>
        [Desc("捡取特效", "资源")]
        [ResourceID]
        public string PickEffect;

        [Desc("捡到特效", "资源")]
        [ResourceID]
        public string PickUpEffect;

        public HerosItemProperties()
        {
        }

        public override string ToString()
        {
            return "Heros 道具扩展属性";
        }

        /// <summary>
        /// String fields are copied by reference, which is enough because .NET strings are
        /// immutable.
        /// </summary>
        public object Clone()
        {
            return new HerosItemProperties
            {
                AddHP = AddHP,
                AddMP = AddMP,
                AddHP_Pct = AddHP_Pct,
                AddMP_Pct = AddMP_Pct,
                AddBuffID_0 = AddBuffID_0,
                AddBuffID_1 = AddBuffID_1,
                AddBuffID_2 = AddBuffID_2,
                QuestItemTag = QuestItemTag,
                ServerTemplateID = ServerTemplateID,
                ServerMoney = ServerMoney,
                PickEffect = PickEffect,
                PickUpEffect = PickUpEffect
            };
        }

        public void WriteExternal(IOutputStream output)
        {
            output.PutS32(AddHP);
            output.PutS32(AddMP);
            output.PutF32(AddHP_Pct);
            output.PutF32(AddMP_Pct);
            output.PutS32(AddBuffID_0);
            output.PutS32(AddBuffID_1);
            output.PutS32(AddBuffID_2);
            output.PutUTF(QuestItemTag);
            output.PutS32(ServerTemplateID);
            output.PutS32(ServerMoney);
            output.PutUTF(PickEffect);
            output.PutUTF(PickUpEffect);
        }

        public void ReadExternal(IInputStream input)
        {
            AddHP = input.GetS32();
            AddMP = input.GetS32();
            AddHP_Pct = input.GetF32();
            AddMP_Pct = input.GetF32();
            AddBuffID_0 = input.GetS32();
            AddBuffID_1 = input.GetS32();
            AddBuffID_2 = input.GetS32();
            QuestItemTag = input.GetUTF();
            ServerTemplateID = input.GetS32();
            ServerMoney = input.GetS32();
            PickEffect = input.GetUTF();
            PickUpEffect = input.GetUTF();
        }
    }
}
