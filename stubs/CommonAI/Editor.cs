// Stand-in for the zone engine (CommonAI.Zone.ZoneEditor, .Helper, .UnitTriggers): editor data, scenes and quests.
using System.Collections.Generic;
using CommonAI.Zone.Attributes;
using CommonAI.Zone.Instance;

namespace CommonAI.Zone.ZoneEditor
{
    public class EditorTemplates
    {
        public string DataRoot { get; private set; }
        public TemplateManager Templates { get; private set; }

        public EditorTemplates(string dataRoot, TemplateManager templates)
        {
            DataRoot = dataRoot;
            Templates = templates;
        }
    }

    public class EditorTemplatesData
    {
        public Dictionary<int, UnitInfo> Units = new Dictionary<int, UnitInfo>();
        public List<SceneData> Scenes = new List<SceneData>();
    }

    public class SceneData
    {
        public int ID;
        [TemplateLevel]
        public int DefaultUnitLevel;
        /// <summary>
        /// The editor objects placed in the scene.
        /// </summary>
        public List<object> Objects = new List<object>();
    }

    public class EditorScene : InstanceZone
    {
        public SceneData Data { get; private set; }

        public EditorScene(TemplateManager templates, SceneData data) : base(templates)
        {
            Data = data;
        }
    }

    public class UnitData
    {
        public int UnitTemplateID;
        [TemplateLevel]
        public int UnitLevel;
    }

    public class PlayerStartAbilityData
    {
        public int TestActorTemplateID;
        [TemplateLevel]
        public int TestActorLevel;
    }

    public class SpawnUnitAbilityData
    {
        public class SpawnUnit
        {
            public int UnitTemplateID;
            [TemplateLevel]
            public int UnitLevel;
        }

        public List<int> UnitTemplatesID = new List<int>();
        [TemplateLevel]
        public int UnitLevel;
    }

    public class EventTrigger
    {
        public class AddUnitAction
        {
            public int UnitTemplateID;
            [TemplateLevel]
            public int UnitLevel;
        }
    }
}

namespace CommonAI.Zone.Helper
{
    public enum QuestState
    {
        Accepted,
    }

    public class QuestData
    {
        public readonly string QuestID;
        public QuestState State;

        public QuestData(string questId)
        {
            QuestID = questId;
        }
    }

    public abstract class IQuestAdapter
    {
        protected readonly InstanceZone zone;

        public IQuestAdapter(InstanceZone zone)
        {
            this.zone = zone;
        }

        public abstract void DoAcceptQuest(string playerUUID, string quest, string args);
        public abstract void DoCommitQuest(string playerUUID, string quest, string args);
        public abstract void DoDropQuest(string playerUUID, string quest, string args);
        public abstract void DoUpdateQuestStatus(string playerUUID, string quest, string key, string value);
    }
}

namespace CommonAI.Zone.UnitTriggers
{
    public class BaseTriggerEvent
    {
    }
}
