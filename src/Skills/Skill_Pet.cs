/*
 * Builds the combat templates for the pet's mount skills, one PetSkill subclass per skill ID, each
 * reporting that ID through SkillCatgory. Each Init looks up the pet's learned data and the skill
 * template for its ID. When the skill is learned at a level above zero, Init reads the CSV effect
 * row for that level. It writes the row's single value either into the skill's damage ratio or
 * into a stat on the buff template with the same ID, then registers that buff with the pet. One
 * handler also hooks the master's on-hit event, and another uses InitOver to attach its buff to
 * the attack keyframes of two sibling skills looked up through the CareerSkill argument. Init
 * returns the template whether or not it changed it.
 */
using Skill = HerosCommon.Plugins.Skills;
using System.Collections.Generic;
using CommonAI;
using HerosCommon;
using CommonAI.Zone.Instance.Formula;
using HerosCommon.Plugins.CsvInit;
using CommonAI.Zone;

namespace HerosCommon.Plugins.Skills
{
	/// <summary>
	/// 魔晶迅龙技能
	/// </summary>
	[Skill.SkillType( "【魔晶迅龙】对前方小范围目标造成50%伤害,冷却4秒", "坐骑技能" )]
	public class Skill_PET_MJXL_30211009: PetSkill
	{
		/// <summary>
		/// 常量
		/// </summary>
		public const int CT_PET_SKILL_ID_ = 30211009;

		/// <summary>
		/// 技能ID
		/// </summary>
		public override int SkillCatgory { get { return CT_PET_SKILL_ID_; } }

		/// <summary>
		/// 重载虚方法，返回AI技能实例
		/// </summary>
		public override SkillTemplate Init( HerosUnitData.PetInfo pet_info, VirtualUnit master, VirtualUnit pet )
		{
			// Returns the pet's learned data for this ID; null means the skill is not learned, and
			// the template is then returned untouched.
			PetSkillData sk_data = pet_info.GetSkill( CT_PET_SKILL_ID_ );
			// The template is fetched before any level check and is returned in every case, so
			// callers get the unscaled template when no level data applies, or null when no
			// template exists for this ID. Skill_PET_MJXL_30211012.InitOver also looks up this
			// template by this ID and attaches a buff to its attacks.
			SkillTemplate template = HerosBattleSkill.GetSkillTemplate( CT_PET_SKILL_ID_ );
			// Level 0 counts as not learned; all three conditions must hold before the CSV is
			// read.
			if( sk_data != null && sk_data.PetSkillLevel > 0 && template != null )
			{
				SkillItem csv_skill = HerosFormula.csv.GetSkill( CT_PET_SKILL_ID_ );
				List<int> list = null;
				// CSV effect rows are keyed from zero while levels start at one, so level 1 reads
				// row 0 and level 3 reads row 2. A level with no row leaves the template at its
				// default ratio.
				if( csv_skill.skillEffect.TryGetValue( sk_data.PetSkillLevel - 1, out list ) )
				{
					// Only a row with exactly one value is applied; an empty or multi-value row is
					// ignored without error.
					if( list.Count == 1 )
					{
						HerosSkillProperties pro = template.Properties as HerosSkillProperties;
						// The row's single value becomes the damage ratio percent; for example,
						// row {50} sets SkillRatioPrecent to 50. The write goes into the object
						// returned by GetSkillTemplate, so anything else holding that object sees
						// the new ratio.
						pro.SkillRatioPrecent = list[ 0 ];
					}
				}
			}
			return template;
		}
	}

	/// <summary>
	/// 魔晶迅龙技能
	/// </summary>
	[Skill.SkillType( "【魔晶迅龙】对前方小范围目标造成70%的伤害，冷却7秒", "坐骑技能" )]
	public class Skill_PET_MJXL_30211010: PetSkill
	{
		/// <summary>
		/// 常量
		/// </summary>
		public const int CT_PET_SKILL_ID_ = 30211010;

		/// <summary>
		/// 技能ID
		/// </summary>
		public override int SkillCatgory { get { return CT_PET_SKILL_ID_; } }

		/// <summary>
		/// 重载虚方法，返回AI技能实例
		/// </summary>
		public override SkillTemplate Init( HerosUnitData.PetInfo pet_info, VirtualUnit master, VirtualUnit pet )
		{
			PetSkillData sk_data = pet_info.GetSkill( CT_PET_SKILL_ID_ );
			// Skill_PET_MJXL_30211012.InitOver finds this template by this same ID and puts its
			// launch buff on every attack keyframe, so changing the ID breaks that link.
			SkillTemplate template = HerosBattleSkill.GetSkillTemplate( CT_PET_SKILL_ID_ );
			if( sk_data != null && sk_data.PetSkillLevel > 0 && template != null )
			{
				SkillItem csv_skill = HerosFormula.csv.GetSkill( CT_PET_SKILL_ID_ );
				List<int> list = null;
				// Level 2 reads row 1; a row of {70} would set the ratio to 70.
				if( csv_skill.skillEffect.TryGetValue( sk_data.PetSkillLevel - 1, out list ) )
				{
					if( list.Count == 1 )
					{
						HerosSkillProperties pro = template.Properties as HerosSkillProperties;
						pro.SkillRatioPrecent = list[ 0 ];
					}
				}
			}
			return template;
		}
	}

	/// <summary>
	/// 魔晶迅龙技能
	/// </summary>
	[Skill.SkillType( "【魔晶迅龙】加buff，增加破防30，持续5秒，冷却12秒", "坐骑技能" )]
	public class Skill_PET_MJXL_30211011: PetSkill
	{
		/// <summary>
		/// 常量
		/// </summary>
		public const int CT_PET_SKILL_ID_ = 30211011;

		/// <summary>
		/// 技能ID
		/// </summary>
		public override int SkillCatgory { get { return CT_PET_SKILL_ID_; } }

		/// <summary>
		/// 重载虚方法，返回AI技能实例
		/// </summary>
		public override SkillTemplate Init( HerosUnitData.PetInfo pet_info, VirtualUnit master, VirtualUnit pet )
		{
			PetSkillData sk_data = pet_info.GetSkill( CT_PET_SKILL_ID_ );
			SkillTemplate template = HerosBattleSkill.GetSkillTemplate( CT_PET_SKILL_ID_ );
			// The buff template shares the skill's ID. It is fetched up front, but it is only
			// altered and registered when the level checks pass.
			BuffTemplate buff = HerosBattleSkill.GetBuffTemplate( CT_PET_SKILL_ID_ );
			if( sk_data != null && sk_data.PetSkillLevel > 0 && template != null )
			{
				SkillItem csv_skill = HerosFormula.csv.GetSkill( CT_PET_SKILL_ID_ );
				List<int> list = null;
				if( csv_skill.skillEffect.TryGetValue( sk_data.PetSkillLevel - 1, out list ) )
				{
					if( list.Count == 1 )
					{
						HerosBuffProperties BufPro = buff.Properties as HerosBuffProperties;
						// The single row value becomes the buff's BreakDef stat; row {30} gives
						// BreakDef 30.
						BufPro.BreakDef = list[ 0 ];
						// The buff is registered with the pet only after the stat is set, so the
						// registered buff carries the level's value. A learned skill whose row is
						// missing or has more than one value is never registered.
						pet.RegistSendBuff( buff );
					}
				}
			}
			// The skill template is not scaled here; only the buff varies with level.
			return template;
		}
	}

	/// <summary>
	/// 魔晶迅龙技能
	/// </summary>
	[Skill.SkillType( "【魔晶迅龙】幻兽每次造成伤害都会对敌方施加减防buff，最高叠加10层，每层减防10点，持续5秒", "坐骑技能" )]
	public class Skill_PET_MJXL_30211012: PetSkill
	{
		/// <summary>
		/// 常量
		/// </summary>
		private const int CT_PET_SKILL_ID_ = 30211012;

		/// <summary>
		/// 技能ID
		/// </summary>
		public override int SkillCatgory { get { return CT_PET_SKILL_ID_; } }

		/// <summary>
		/// 重载虚方法，返回AI技能实例
		/// </summary>
		public override SkillTemplate Init( HerosUnitData.PetInfo pet_info, VirtualUnit master, VirtualUnit pet )
		{
			PetSkillData sk_data = pet_info.GetSkill( CT_PET_SKILL_ID_ );
			SkillTemplate template = HerosBattleSkill.GetSkillTemplate( CT_PET_SKILL_ID_ );
			// This buff's ID is also the BuffID of the LaunchBuff built in InitOver, so both
			// methods must use the same constant.
			BuffTemplate buff = HerosBattleSkill.GetBuffTemplate( CT_PET_SKILL_ID_ );
			if( sk_data != null && sk_data.PetSkillLevel > 0 && template != null )
			{
				SkillItem csv_skill = HerosFormula.csv.GetSkill( CT_PET_SKILL_ID_ );
				List<int> list = null;
				if( csv_skill.skillEffect.TryGetValue( sk_data.PetSkillLevel - 1, out list ) )
				{
					if( list.Count == 1 )
					{
						HerosBuffProperties BufPro = buff.Properties as HerosBuffProperties;
						// The value is negated, so the buff lowers defense; row {10} sets
						// NormalDefense to -10.
						BufPro.NormalDefense = -list[ 0 ];
						pet.RegistSendBuff( buff );
					}
				}
			}
			return template;
		}

		/// <summary>
		/// 初始化完成后注册被动技能
		/// </summary>
		public override void InitOver( HerosUnitData.PetInfo pet_info, VirtualUnit master, VirtualUnit pet, CareerSkill init )
		{
			// InitOver checks only that the skill is learned at a level above zero; it does not
			// read the CSV row.
			PetSkillData sk_data = pet_info.GetSkill( CT_PET_SKILL_ID_ );
			if( sk_data != null && sk_data.PetSkillLevel > 0 )
			{
				// One LaunchBuff instance, naming the buff by this skill's ID, is shared by every
				// keyframe assigned below.
				LaunchBuff data = new LaunchBuff();
				data.BuffID = CT_PET_SKILL_ID_;
				//第一个技能
				SkillTemplate temp = init.GetCareerSkillByID( Skill_PET_MJXL_30211009.CT_PET_SKILL_ID_ );
				if( temp != null )
				{
					// Walks every keyframe of every action in the skill's queue; keyframes without
					// an Attack are left alone.
					foreach( UnitActionData ua in temp.ActionQueue )
					{
						foreach( CommonAI.Zone.UnitActionData.KeyFrame kf in ua.KeyFrames )
						{
							if( kf.Attack != null )
							{
								// The assignment replaces any buff the attack previously launched.
								kf.Attack.Buff = data;
							}
						}
					}
				}
				//第二技能
				temp = init.GetCareerSkillByID( Skill_PET_MJXL_30211010.CT_PET_SKILL_ID_ );
				if( temp != null )
				{
					foreach( UnitActionData ua in temp.ActionQueue )
					{
						foreach( CommonAI.Zone.UnitActionData.KeyFrame kf in ua.KeyFrames )
						{
							if( kf.Attack != null )
							{
								kf.Attack.Buff = data;
							}
						}
					}
				}
			}
		}
	}


	/// <summary>
	/// 魔晶暴龙技能
	/// </summary>
	[Skill.SkillType( "【魔晶暴龙】对前方小范围目标造成50%伤害,冷却4秒", "坐骑技能" )]
	public class Skill_PET_MJBL_30211013: PetSkill
	{
		/// <summary>
		/// 常量
		/// </summary>
		public const int CT_PET_SKILL_ID_ = 30211013;

		/// <summary>
		/// 技能ID
		/// </summary>
		public override int SkillCatgory { get { return CT_PET_SKILL_ID_; } }

		/// <summary>
		/// 重载虚方法，返回AI技能实例
		/// </summary>
		public override SkillTemplate Init( HerosUnitData.PetInfo pet_info, VirtualUnit master, VirtualUnit pet )
		{
			// Any level above zero applies the row, with no upper limit checked here; a level
			// beyond the CSV rows simply finds no entry.
			PetSkillData sk_data = pet_info.GetSkill( CT_PET_SKILL_ID_ );
			SkillTemplate template = HerosBattleSkill.GetSkillTemplate( CT_PET_SKILL_ID_ );
			if( sk_data != null && sk_data.PetSkillLevel > 0 && template != null )
			{
				SkillItem csv_skill = HerosFormula.csv.GetSkill( CT_PET_SKILL_ID_ );
				List<int> list = null;
				// Level 4 reads row 3; a row of {50} sets the ratio to 50.
				if( csv_skill.skillEffect.TryGetValue( sk_data.PetSkillLevel - 1, out list ) )
				{
					if( list.Count == 1 )
					{
						HerosSkillProperties pro = template.Properties as HerosSkillProperties;
						// The cast to HerosSkillProperties is what exposes SkillRatioPrecent; the
						// base Properties type does not carry it.
						pro.SkillRatioPrecent = list[ 0 ];
					}
				}
			}
			return template;
		}
	}

	/// <summary>
	/// 魔晶暴龙技能
	/// </summary>
	[Skill.SkillType( "【魔晶暴龙】对周围敌人造成85%伤害，冷却8秒", "坐骑技能" )]
	public class Skill_PET_MJBL_30211014: PetSkill
	{
		/// <summary>
		/// 常量
		/// </summary>
		public const int CT_PET_SKILL_ID_ = 30211014;

		/// <summary>
		/// 技能ID
		/// </summary>
		public override int SkillCatgory { get { return CT_PET_SKILL_ID_; } }

		/// <summary>
		/// 重载虚方法，返回AI技能实例
		/// </summary>
		public override SkillTemplate Init( HerosUnitData.PetInfo pet_info, VirtualUnit master, VirtualUnit pet )
		{
			PetSkillData sk_data = pet_info.GetSkill( CT_PET_SKILL_ID_ );
			SkillTemplate template = HerosBattleSkill.GetSkillTemplate( CT_PET_SKILL_ID_ );
			// A missing template short-circuits everything, and null is returned to the caller.
			if( sk_data != null && sk_data.PetSkillLevel > 0 && template != null )
			{
				SkillItem csv_skill = HerosFormula.csv.GetSkill( CT_PET_SKILL_ID_ );
				List<int> list = null;
				// Row index is level minus one; for example, level 5 reads row 4.
				if( csv_skill.skillEffect.TryGetValue( sk_data.PetSkillLevel - 1, out list ) )
				{
					if( list.Count == 1 )
					{
						HerosSkillProperties pro = template.Properties as HerosSkillProperties;
						// Sets the damage ratio for this area skill from the single row value; row
						// {85} gives 85.
						pro.SkillRatioPrecent = list[ 0 ];
					}
				}
			}
			return template;
		}
	}

	/// <summary>
	/// 魔晶暴龙技能
	/// </summary>
	[Skill.SkillType( "【魔晶暴龙】加buff，增加暴击12，持续5秒,冷却12秒", "坐骑技能" )]
	public class Skill_PET_MJBL_30211015: PetSkill
	{
		/// <summary>
		/// 常量
		/// </summary>
		public const int CT_PET_SKILL_ID_ = 30211015;

		/// <summary>
		/// 技能ID
		/// </summary>
		public override int SkillCatgory { get { return CT_PET_SKILL_ID_; } }

		/// <summary>
		/// 重载虚方法，返回AI技能实例
		/// </summary>
		public override SkillTemplate Init( HerosUnitData.PetInfo pet_info, VirtualUnit master, VirtualUnit pet )
		{
			PetSkillData sk_data = pet_info.GetSkill( CT_PET_SKILL_ID_ );
			SkillTemplate template = HerosBattleSkill.GetSkillTemplate( CT_PET_SKILL_ID_ );
			// The buff template is fetched by the skill's own ID; the skill template is returned
			// unscaled.
			BuffTemplate buff = HerosBattleSkill.GetBuffTemplate( CT_PET_SKILL_ID_ );
			if( sk_data != null && sk_data.PetSkillLevel > 0 && template != null )
			{
				SkillItem csv_skill = HerosFormula.csv.GetSkill( CT_PET_SKILL_ID_ );
				List<int> list = null;
				if( csv_skill.skillEffect.TryGetValue( sk_data.PetSkillLevel - 1, out list ) )
				{
					if( list.Count == 1 )
					{
						HerosBuffProperties BufPro = buff.Properties as HerosBuffProperties;
						// The row value goes into the buff's Critical stat; row {12} gives
						// Critical 12.
						BufPro.Critical = list[ 0 ];
						// Registration happens only on the applied path, so an unlearned skill
						// never sends this buff.
						pet.RegistSendBuff( buff );
					}
				}
			}
			return template;
		}
	}

	/// <summary>
	/// 魔晶暴龙技能
	/// </summary>
	[Skill.SkillType( "【魔晶暴龙】主人每次暴击，魔晶暴龙都会获得增益buff，可提高幻兽伤害10%，buff持续5秒，最多叠加5层", "坐骑技能" )]
	public class Skill_PET_MJBL_30211016: PetSkill
	{
		/// <summary>
		/// 常量
		/// </summary>
		private const int CT_PET_SKILL_ID_ = 30211016;

		/// <summary>
		/// 技能ID
		/// </summary>
		public override int SkillCatgory { get { return CT_PET_SKILL_ID_; } }

		/// <summary>
		/// 重载虚方法，返回AI技能实例
		/// </summary>
		public override SkillTemplate Init( HerosUnitData.PetInfo pet_info, VirtualUnit master, VirtualUnit pet )
		{
			PetSkillData sk_data = pet_info.GetSkill( CT_PET_SKILL_ID_ );
			SkillTemplate template = HerosBattleSkill.GetSkillTemplate( CT_PET_SKILL_ID_ );
			// This buff is both registered with the pet and added directly by the hit handler
			// below, so both uses share this one template.
			BuffTemplate buff = HerosBattleSkill.GetBuffTemplate( CT_PET_SKILL_ID_ );
			if( sk_data != null && sk_data.PetSkillLevel > 0 && template != null )
			{
				SkillItem csv_skill = HerosFormula.csv.GetSkill( CT_PET_SKILL_ID_ );
				List<int> list = null;
				if( csv_skill.skillEffect.TryGetValue( sk_data.PetSkillLevel - 1, out list ) )
				{
					if( list.Count == 1 )
					{
						HerosBuffProperties BufPro = buff.Properties as HerosBuffProperties;
						// The row value sets the buff's IncDamPct; row {10} gives IncDamPct 10.
						BufPro.IncDamPct = list[ 0 ];
						pet.RegistSendBuff( buff );
						// The hit handler is attached to the master, not the pet, and only when
						// the row was applied; sk_data is passed along with the handler.
						master.RegistOnHitOther( ( damage, hitted, attacker, source, sk, isCritical ) =>
						{
							// Only hits whose skill ID equals this skill's own ID go further;
							// every other hit returns its damage unchanged.
							if( sk.SkillID == CT_PET_SKILL_ID_ )
							{
								if( isCritical )
								{
									// Each qualifying critical hit calls AddBuff once on the pet's
									// unit with this skill's buff ID.
									pet.mUnit.AddBuff( CT_PET_SKILL_ID_ );
								}
							}
							// Damage passes through unchanged; the handler only reacts to the hit
							// and never scales it.
							return damage;
						}, sk_data );
					}
				}
			}
			return template;
		}
	}

	/// <summary>
	/// 贝鲁塔塔技能
	/// </summary>
	[Skill.SkillType( "【贝鲁塔塔】对前方小范围目标造成50%伤害,冷却4秒", "坐骑技能" )]
	public class Skill_PET_BLTT_30211017: PetSkill
	{
		/// <summary>
		/// 常量
		/// </summary>
		public const int CT_PET_SKILL_ID_ = 30211017;

		/// <summary>
		/// 技能ID
		/// </summary>
		public override int SkillCatgory { get { return CT_PET_SKILL_ID_; } }

		/// <summary>
		/// 重载虚方法，返回AI技能实例
		/// </summary>
		public override SkillTemplate Init( HerosUnitData.PetInfo pet_info, VirtualUnit master, VirtualUnit pet )
		{
			PetSkillData sk_data = pet_info.GetSkill( CT_PET_SKILL_ID_ );
			SkillTemplate template = HerosBattleSkill.GetSkillTemplate( CT_PET_SKILL_ID_ );
			// The template is left unscaled unless the pet has learned the skill with a positive
			// level.
			if( sk_data != null && sk_data.PetSkillLevel > 0 && template != null )
			{
				SkillItem csv_skill = HerosFormula.csv.GetSkill( CT_PET_SKILL_ID_ );
				List<int> list = null;
				// Row lookup uses level minus one; level 1 reads row 0.
				if( csv_skill.skillEffect.TryGetValue( sk_data.PetSkillLevel - 1, out list ) )
				{
					if( list.Count == 1 )
					{
						HerosSkillProperties pro = template.Properties as HerosSkillProperties;
						// The single value sets the damage ratio; row {50} gives 50.
						pro.SkillRatioPrecent = list[ 0 ];
					}
				}
			}
			return template;
		}
	}

	/// <summary>
	/// 贝鲁塔塔技能
	/// </summary>
	[Skill.SkillType( "【贝鲁塔塔】对自身周围大范围内目标造成75%伤害，冷却8秒", "坐骑技能" )]
	public class Skill_PET_BLTT_30211018: PetSkill
	{
		/// <summary>
		/// 常量
		/// </summary>
		public const int CT_PET_SKILL_ID_ = 30211018;

		/// <summary>
		/// 技能ID
		/// </summary>
		public override int SkillCatgory { get { return CT_PET_SKILL_ID_; } }

		/// <summary>
		/// 重载虚方法，返回AI技能实例
		/// </summary>
		public override SkillTemplate Init( HerosUnitData.PetInfo pet_info, VirtualUnit master, VirtualUnit pet )
		{
			PetSkillData sk_data = pet_info.GetSkill( CT_PET_SKILL_ID_ );
			SkillTemplate template = HerosBattleSkill.GetSkillTemplate( CT_PET_SKILL_ID_ );
			if( sk_data != null && sk_data.PetSkillLevel > 0 && template != null )
			{
				SkillItem csv_skill = HerosFormula.csv.GetSkill( CT_PET_SKILL_ID_ );
				List<int> list = null;
				// Level 3 reads row 2; a row of {75} sets the ratio to 75 for this area attack.
				if( csv_skill.skillEffect.TryGetValue( sk_data.PetSkillLevel - 1, out list ) )
				{
					if( list.Count == 1 )
					{
						HerosSkillProperties pro = template.Properties as HerosSkillProperties;
						// Only the ratio is changed; cooldown and area stay as the template
						// defines them.
						pro.SkillRatioPrecent = list[ 0 ];
					}
				}
			}
			return template;
		}
	}

	/// <summary>
	/// 贝鲁塔塔技能
	/// </summary>
	[Skill.SkillType( "【贝鲁塔塔】加buff，增加防御15，持续5秒,冷却12秒", "坐骑技能" )]
	public class Skill_PET_BLTT_30211019: PetSkill
	{
		/// <summary>
		/// 常量
		/// </summary>
		public const int CT_PET_SKILL_ID_ = 30211019;

		/// <summary>
		/// 技能ID
		/// </summary>
		public override int SkillCatgory { get { return CT_PET_SKILL_ID_; } }

		/// <summary>
		/// 重载虚方法，返回AI技能实例
		/// </summary>
		public override SkillTemplate Init( HerosUnitData.PetInfo pet_info, VirtualUnit master, VirtualUnit pet )
		{
			PetSkillData sk_data = pet_info.GetSkill( CT_PET_SKILL_ID_ );
			SkillTemplate template = HerosBattleSkill.GetSkillTemplate( CT_PET_SKILL_ID_ );
			BuffTemplate buff = HerosBattleSkill.GetBuffTemplate( CT_PET_SKILL_ID_ );
			if( sk_data != null && sk_data.PetSkillLevel > 0 && template != null )
			{
				SkillItem csv_skill = HerosFormula.csv.GetSkill( CT_PET_SKILL_ID_ );
				List<int> list = null;
				if( csv_skill.skillEffect.TryGetValue( sk_data.PetSkillLevel - 1, out list ) )
				{
					if( list.Count == 1 )
					{
						HerosBuffProperties BufPro = buff.Properties as HerosBuffProperties;
						// Unlike Skill_PET_MJXL_30211012, the value is kept positive, so this buff
						// raises NormalDefense; row {15} gives +15.
						BufPro.NormalDefense = list[ 0 ];
						pet.RegistSendBuff( buff );
					}
				}
			}
			return template;
		}
	}

	/// <summary>
	/// 贝鲁塔塔技能
	/// </summary>
	[Skill.SkillType( "【贝鲁塔塔】对周围友军增加护盾，可吸收攻击力10%的血量，最多持续8秒，冷却10秒", "坐骑技能" )]
	public class Skill_PET_BLTT_30211020: PetSkill
	{
		/// <summary>
		/// 常量
		/// </summary>
		private const int CT_PET_SKILL_ID_ = 30211020;

		/// <summary>
		/// 技能ID
		/// </summary>
		public override int SkillCatgory { get { return CT_PET_SKILL_ID_; } }

		/// <summary>
		/// 重载虚方法，返回AI技能实例
		/// </summary>
		public override SkillTemplate Init( HerosUnitData.PetInfo pet_info, VirtualUnit master, VirtualUnit pet )
		{
			PetSkillData sk_data = pet_info.GetSkill( CT_PET_SKILL_ID_ );
			SkillTemplate template = HerosBattleSkill.GetSkillTemplate( CT_PET_SKILL_ID_ );
			BuffTemplate buff = HerosBattleSkill.GetBuffTemplate( CT_PET_SKILL_ID_ );
			if( sk_data != null && sk_data.PetSkillLevel > 0 && template != null )
			{
				SkillItem csv_skill = HerosFormula.csv.GetSkill( CT_PET_SKILL_ID_ );
				List<int> list = null;
				if( csv_skill.skillEffect.TryGetValue( sk_data.PetSkillLevel - 1, out list ) )
				{
					if( list.Count == 1 )
					{
						HerosBuffProperties BufPro = buff.Properties as HerosBuffProperties;
						// The shield scales with the pet's NormalAttack. Multiplying before
						// dividing keeps small percentages from truncating to zero: row {10} with
						// NormalAttack 1234 gives 12340 / 100 = 123, with integer division
						// dropping the remainder.
						BufPro.DamageShield = list[ 0 ] * pet.mServerData.NormalAttack / 100;
						// The shield is computed once, from the attack value at Init time; a later
						// change to NormalAttack does not update this buff.
						pet.RegistSendBuff( buff );
					}
				}
			}
			return template;
		}
	}

	/// <summary>
	/// 吉鲁达达技能
	/// </summary>
	[Skill.SkillType( "【吉鲁达达】对前方小范围目标造成50%伤害,冷却4秒", "坐骑技能" )]
	public class Skill_PET_JLDD_30211021: PetSkill
	{
		/// <summary>
		/// 常量
		/// </summary>
		public const int CT_PET_SKILL_ID_ = 30211021;

		/// <summary>
		/// 技能ID
		/// </summary>
		public override int SkillCatgory { get { return CT_PET_SKILL_ID_; } }

		/// <summary>
		/// 重载虚方法，返回AI技能实例
		/// </summary>
		public override SkillTemplate Init( HerosUnitData.PetInfo pet_info, VirtualUnit master, VirtualUnit pet )
		{
			PetSkillData sk_data = pet_info.GetSkill( CT_PET_SKILL_ID_ );
			SkillTemplate template = HerosBattleSkill.GetSkillTemplate( CT_PET_SKILL_ID_ );
			if( sk_data != null && sk_data.PetSkillLevel > 0 && template != null )
			{
				SkillItem csv_skill = HerosFormula.csv.GetSkill( CT_PET_SKILL_ID_ );
				List<int> list = null;
				// Level 2 reads row 1; a row of {50} sets the ratio to 50.
				if( csv_skill.skillEffect.TryGetValue( sk_data.PetSkillLevel - 1, out list ) )
				{
					if( list.Count == 1 )
					{
						HerosSkillProperties pro = template.Properties as HerosSkillProperties;
						// Writes the ratio into the template's HerosSkillProperties.
						pro.SkillRatioPrecent = list[ 0 ];
					}
				}
			}
			return template;
		}
	}

	/// <summary>
	/// 吉鲁达达技能
	/// </summary>
	[Skill.SkillType( "【吉鲁达达】给主人增加一个护盾，每次受到攻击恢复20点血，持续5秒，冷却9秒", "坐骑技能" )]
	public class Skill_PET_JLDD_30211022: PetSkill
	{
		/// <summary>
		/// 常量
		/// </summary>
		public const int CT_PET_SKILL_ID_ = 30211022;

		/// <summary>
		/// 技能ID
		/// </summary>
		public override int SkillCatgory { get { return CT_PET_SKILL_ID_; } }

		/// <summary>
		/// 重载虚方法，返回AI技能实例
		/// </summary>
		public override SkillTemplate Init( HerosUnitData.PetInfo pet_info, VirtualUnit master, VirtualUnit pet )
		{
			PetSkillData sk_data = pet_info.GetSkill( CT_PET_SKILL_ID_ );
			SkillTemplate template = HerosBattleSkill.GetSkillTemplate( CT_PET_SKILL_ID_ );
			BuffTemplate buff = HerosBattleSkill.GetBuffTemplate( CT_PET_SKILL_ID_ );
			if( sk_data != null && sk_data.PetSkillLevel > 0 && template != null )
			{
				SkillItem csv_skill = HerosFormula.csv.GetSkill( CT_PET_SKILL_ID_ );
				List<int> list = null;
				if( csv_skill.skillEffect.TryGetValue( sk_data.PetSkillLevel - 1, out list ) )
				{
					if( list.Count == 1 )
					{
						HerosBuffProperties BufPro = buff.Properties as HerosBuffProperties;
						// The row value becomes AddHP_Hit on the buff; row {20} gives 20.
						BufPro.AddHP_Hit = list[ 0 ];
						// Registered with the pet; the buff stays at its template defaults if the
						// row is missing.
						pet.RegistSendBuff( buff );
					}
				}
			}
			return template;
		}
	}

	/// <summary>
	/// 吉鲁达达技能
	/// </summary>
	[Skill.SkillType( "【吉鲁达达】加buff，增加免伤12，持续5秒,冷却12秒", "坐骑技能" )]
	public class Skill_PET_JLDD_30211023: PetSkill
	{
		/// <summary>
		/// 常量
		/// </summary>
		public const int CT_PET_SKILL_ID_ = 30211023;

		/// <summary>
		/// 技能ID
		/// </summary>
		public override int SkillCatgory { get { return CT_PET_SKILL_ID_; } }

		/// <summary>
		/// 重载虚方法，返回AI技能实例
		/// </summary>
		public override SkillTemplate Init( HerosUnitData.PetInfo pet_info, VirtualUnit master, VirtualUnit pet )
		{
			PetSkillData sk_data = pet_info.GetSkill( CT_PET_SKILL_ID_ );
			SkillTemplate template = HerosBattleSkill.GetSkillTemplate( CT_PET_SKILL_ID_ );
			BuffTemplate buff = HerosBattleSkill.GetBuffTemplate( CT_PET_SKILL_ID_ );
			if( sk_data != null && sk_data.PetSkillLevel > 0 && template != null )
			{
				SkillItem csv_skill = HerosFormula.csv.GetSkill( CT_PET_SKILL_ID_ );
				List<int> list = null;
				if( csv_skill.skillEffect.TryGetValue( sk_data.PetSkillLevel - 1, out list ) )
				{
					if( list.Count == 1 )
					{
						HerosBuffProperties BufPro = buff.Properties as HerosBuffProperties;
						// The row value is written to MinDam; row {12} gives 12.
						BufPro.MinDam = list[ 0 ];
						// Registration follows the stat write so the level value is included.
						pet.RegistSendBuff( buff );
					}
				}
			}
			return template;
		}
	}

	/// <summary>
	/// 吉鲁达达技能
	/// </summary>
	[Skill.SkillType( "【吉鲁达达】对前方小范围内目标造成120%伤害，冷却11秒", "坐骑技能" )]
	public class Skill_PET_JLDD_30211024: PetSkill
	{
		/// <summary>
		/// 常量
		/// </summary>
		private const int CT_PET_SKILL_ID_ = 30211024;

		/// <summary>
		/// 技能ID
		/// </summary>
		public override int SkillCatgory { get { return CT_PET_SKILL_ID_; } }

		/// <summary>
		/// 重载虚方法，返回AI技能实例
		/// </summary>
		public override SkillTemplate Init( HerosUnitData.PetInfo pet_info, VirtualUnit master, VirtualUnit pet )
		{
			PetSkillData sk_data = pet_info.GetSkill( CT_PET_SKILL_ID_ );
			SkillTemplate template = HerosBattleSkill.GetSkillTemplate( CT_PET_SKILL_ID_ );
			if( sk_data != null && sk_data.PetSkillLevel > 0 && template != null )
			{
				SkillItem csv_skill = HerosFormula.csv.GetSkill( CT_PET_SKILL_ID_ );
				List<int> list = null;
				// Level 6 reads row 5; a row of {120} sets the ratio to 120, which exceeds 100
				// without any clamp here.
				if( csv_skill.skillEffect.TryGetValue( sk_data.PetSkillLevel - 1, out list ) )
				{
					if( list.Count == 1 )
					{
						HerosSkillProperties pro = template.Properties as HerosSkillProperties;
						// Only the damage ratio depends on level for this skill.
						pro.SkillRatioPrecent = list[ 0 ];
					}
				}
			}
			return template;
		}
	}


	/// <summary>
	/// 亡魂毒狮技能
	/// </summary>
	[Skill.SkillType( "【亡魂毒狮】对前方小范围目标造成50%伤害,冷却4秒", "坐骑技能" )]
	public class Skill_PET_WLDS_30211025: PetSkill
	{
		/// <summary>
		/// 常量
		/// </summary>
		public const int CT_PET_SKILL_ID_ = 30211025;
		/// <summary>
		/// 技能ID
		/// </summary>
		public override int SkillCatgory { get { return CT_PET_SKILL_ID_; } }

		/// <summary>
		/// Reads the level's CSV row and sets this skill's damage ratio when the skill is learned,
		/// returning the template in every case.
		/// </summary>
		public override SkillTemplate Init( HerosUnitData.PetInfo pet_info, VirtualUnit master, VirtualUnit pet )
		{
			PetSkillData sk_data = pet_info.GetSkill( CT_PET_SKILL_ID_ );
			SkillTemplate template = HerosBattleSkill.GetSkillTemplate( CT_PET_SKILL_ID_ );
			if( sk_data != null && sk_data.PetSkillLevel > 0 && template != null )
			{
				SkillItem csv_skill = HerosFormula.csv.GetSkill( CT_PET_SKILL_ID_ );
				List<int> list = null;
				// Row index is level minus one; level 1 reads row 0 and a row of {50} gives ratio
				// 50.
				if( csv_skill.skillEffect.TryGetValue( sk_data.PetSkillLevel - 1, out list ) )
				{
					if( list.Count == 1 )
					{
						HerosSkillProperties pro = template.Properties as HerosSkillProperties;
						pro.SkillRatioPrecent = list[ 0 ];
					}
				}
			}
			return template;
		}
	}

	/// <summary>
	/// 亡魂毒狮技能
	/// </summary>
	[Skill.SkillType( "【亡魂毒狮】对前方范围目标施加中毒buff，每秒造成攻击10%伤害，持续5秒，冷却11秒", "坐骑技能" )]
	public class Skill_PET_WLDS_30211026: PetSkill
	{
		/// <summary>
		/// 常量
		/// </summary>
		public const int CT_PET_SKILL_ID_ = 30211026;
		/// <summary>
		/// 技能ID
		/// </summary>
		public override int SkillCatgory { get { return CT_PET_SKILL_ID_; } }

		/// <summary>
		/// Configures the damage of the buff's own attack rather than the skill's ratio or a stat;
		/// the skill template is returned unscaled.
		/// </summary>
		public override SkillTemplate Init( HerosUnitData.PetInfo pet_info, VirtualUnit master, VirtualUnit pet )
		{
			PetSkillData sk_data = pet_info.GetSkill( CT_PET_SKILL_ID_ );
			SkillTemplate template = HerosBattleSkill.GetSkillTemplate( CT_PET_SKILL_ID_ );
			// The buff carries a hit keyframe with its own attack, and that attack is what gets
			// scaled below.
			BuffTemplate buff = HerosBattleSkill.GetBuffTemplate( CT_PET_SKILL_ID_ );
			if( sk_data != null && sk_data.PetSkillLevel > 0 && template != null )
			{
				SkillItem csv_skill = HerosFormula.csv.GetSkill( CT_PET_SKILL_ID_ );
				List<int> list = null;
				if( csv_skill.skillEffect.TryGetValue( sk_data.PetSkillLevel - 1, out list ) )
				{
					if( list.Count == 1 )
					{
						// The value goes into the attack properties of the buff's HitKeyFrame, so
						// it sets that attack's ratio; row {10} sets AttackRatioPrecent to 10.
						HerosAttackProperties pro = buff.HitKeyFrame.Attack.Properties as HerosAttackProperties;
						pro.AttackRatioPrecent = list[ 0 ];
						// The buff is registered only after its attack ratio is set.
						pet.RegistSendBuff( buff );
					}
				}
			}
			return template;
		}
	}

	/// <summary>
	/// 亡魂毒狮技能
	/// </summary>
	[Skill.SkillType( "【亡魂毒狮】加buff，增加最终伤害12，持续5秒，冷却12秒", "坐骑技能" )]
	public class Skill_PET_WLDS_30211027: PetSkill
	{
		/// <summary>
		/// 常量
		/// </summary>
		public const int CT_PET_SKILL_ID_ = 30211027;

		/// <summary>
		/// 技能ID
		/// </summary>
		public override int SkillCatgory { get { return CT_PET_SKILL_ID_; } }

		/// <summary>
		/// 重载虚方法，返回AI技能实例
		/// </summary>
		public override SkillTemplate Init( HerosUnitData.PetInfo pet_info, VirtualUnit master, VirtualUnit pet )
		{
			PetSkillData sk_data = pet_info.GetSkill( CT_PET_SKILL_ID_ );
			SkillTemplate template = HerosBattleSkill.GetSkillTemplate( CT_PET_SKILL_ID_ );
			// The buff template is fetched by the same ID as the skill.
			BuffTemplate buff = HerosBattleSkill.GetBuffTemplate( CT_PET_SKILL_ID_ );
			if( sk_data != null && sk_data.PetSkillLevel > 0 && template != null )
			{
				SkillItem csv_skill = HerosFormula.csv.GetSkill( CT_PET_SKILL_ID_ );
				List<int> list = null;
				if( csv_skill.skillEffect.TryGetValue( sk_data.PetSkillLevel - 1, out list ) )
				{
					if( list.Count == 1 )
					{
						HerosBuffProperties BufPro = buff.Properties as HerosBuffProperties;
						// The row value becomes the buff's AddDam; row {12} gives 12.
						BufPro.AddDam = list[ 0 ];
						pet.RegistSendBuff( buff );
					}
				}
			}
			// The skill template is returned unchanged; the level affects only the registered
			// buff.
			return template;
		}
	}
}
