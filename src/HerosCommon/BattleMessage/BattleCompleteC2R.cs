/*
 * Collects selected zone events, each stamped with the layer's server time, into a list of at most
 * 1000 entries and serializes that list as a message. OnHandlerEvent is fed a ZoneLayer and an
 * Event, and keeps only the seven event kinds it tests for. WriteExternal and ReadExternal carry
 * only Logs, so MessageID is not part of the payload. ToBinary and FromBinary run the whole
 * message through TemplateManager.MessageCodec, which gives a byte form that can sit in a byte[]
 * field such as BattleCompleteR2B.BattleCompleteC2R_bin.
 */
using System;
using System.Collections.Generic;
using CommonLang.IO;
using CommonLang.IO.Attribute;
using CommonLang.Protocol;
using CommonAI.Zone;
using CommonAI.ZoneClient;

namespace HerosCommon.BattleMessage
{
    [MessageType(35586)]
    public class BattleCompleteC2R : IMessage
    {
        private int messageID;

        public int MessageID
        {
            get { return messageID; }
            set { messageID = value; }
        }

        /// <summary>
        /// Entries are kept in arrival order, and ReadExternal replaces the whole list.
        /// </summary>
        public List<Log> Logs = new List<Log>();

        public void WriteExternal(IOutputStream output)
        {
            output.PutExtList(Logs);
        }

        public void ReadExternal(IInputStream input)
        {
            Logs = input.GetExtList<Log>();
        }

        public class Log : IExternalizable
        {
            public long PassTimeMS;
            public Event EventData;

            /// <summary>
            /// Leaves PassTimeMS at 0 and EventData null until ReadExternal fills them.
            /// </summary>
            public Log()
            {

            }

            public Log(long passTimeMS, Event evt)
            {
                this.PassTimeMS = passTimeMS;
                this.EventData = evt;
            }

            public void WriteExternal(IOutputStream output)
            {
                output.PutS64(this.PassTimeMS);
                output.PutExt(this.EventData);
            }

            public void ReadExternal(IInputStream input)
            {
                this.PassTimeMS = input.GetS64();
                // The cast uses as, so a decoded object that is not an Event becomes null instead
                // of throwing.
                this.EventData = input.GetExtAny() as Event;
            }
        }


        public void OnHandlerEvent(ZoneLayer layer, Event evt)
        {
            // Once 1000 entries exist, every further event is dropped, so the 1001st matching
            // event is lost. Events of other types are ignored even below the cap.
            if (Logs.Count < 1000)
            {
                if (evt is ClientEnterScene)
                {
                    // The stamp is the layer's ServerTimeMS at the moment the event is handled,
                    // not a time read from the event.
                    Logs.Add(new Log(layer.ServerTimeMS, evt));
                }
                else if (evt is LockActorEvent)
                {
                    Logs.Add(new Log(layer.ServerTimeMS, evt));
                }
                else if (evt is UnitHitEvent)
                {
                    Logs.Add(new Log(layer.ServerTimeMS, evt));
                }
                else if (evt is UnitLaunchSkillEvent)
                {
                    Logs.Add(new Log(layer.ServerTimeMS, evt));
                }
                else if (evt is AddUnitEvent)
                {
                    Logs.Add(new Log(layer.ServerTimeMS, evt));
                }
                else if (evt is UnitDeadEvent)
                {
                    Logs.Add(new Log(layer.ServerTimeMS, evt));
                }
                else if (evt is UnitFieldChangedEvent)
                {
                    Logs.Add(new Log(layer.ServerTimeMS, evt));
                }
            }
        }


     
        public static byte[] ToBinary(BattleCompleteC2R msg)
        {
            return IOUtil.ObjectToBin(TemplateManager.MessageCodec, msg);
        }

        public static BattleCompleteC2R FromBinary(byte[] data)
        {
            return IOUtil.BinToObject<BattleCompleteC2R>(TemplateManager.MessageCodec, data);
        }
    }
}
