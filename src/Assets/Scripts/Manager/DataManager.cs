/*
 * Loads the CSV tables under Resources/Data once, in Init, into arrays of rows. The getters then
 * serve rows by 1-based level, wave or index. Each wave's monster stats are its row's hp and gold
 * bases times each monster type's rates, so every wave holds one stat set per type. Dragon rows
 * are used as they stand.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class DataManager : MonoSingleton<DataManager>
{
	CharacterAtt[] characterAtts;
	SkillAtt[] skillAtts;
	TouchAtt[] touchAtts;
	MonsterWaveAtt[] monsterWaveAtts;
	MonsterAtt[] dragonAtts;

	public override void Init()
	{
		// Init runs once, from MonoSingleton.Inst on first access. Every getter depends on it.
		List<string[]> rows = LoadTable("character");
		characterAtts = new CharacterAtt[rows.Count];
		for(int i = 0; i < rows.Count; i++)
		{
			characterAtts[i] = new CharacterAtt();
			characterAtts[i].attack = ToInt(rows[i][1]);
			characterAtts[i].upgradeGold = ToLong(rows[i][2]);
		}

		rows = LoadTable("skill");
		skillAtts = new SkillAtt[rows.Count];
		for(int i = 0; i < rows.Count; i++)
		{
			skillAtts[i] = new SkillAtt();
			skillAtts[i].skill1Pow = ToFloat(rows[i][1]);
			skillAtts[i].skill2Pow = ToFloat(rows[i][2]);
			skillAtts[i].skillUpGold = ToLong(rows[i][3]);
		}

		rows = LoadTable("touch");
		touchAtts = new TouchAtt[rows.Count];
		for(int i = 0; i < rows.Count; i++)
		{
			touchAtts[i] = new TouchAtt();
			touchAtts[i].touchPow = ToFloat(rows[i][1]);
			touchAtts[i].touchUpGold = ToLong(rows[i][2]);
		}

		// type,speed,hpRate,goldRate
		List<string[]> types = LoadTable("monster");

		// Columns read from a wave row: 1 is the create value, 2 the hp base, 3 the gold base.
		rows = LoadTable("monsterWave");
		monsterWaveAtts = new MonsterWaveAtt[rows.Count];
		for(int i = 0; i < rows.Count; i++)
		{
			MonsterWaveAtt wave = new MonsterWaveAtt();
			wave.monsterCreateValue = ToInt(rows[i][1]);
			wave.monsterAtts = new MonsterAtt[types.Count];
			for(int t = 0; t < types.Count; t++)
			{
				// Wave row "3,5,100,20" with type row "2,40,1.5,0.5" gives hp round(150) = 150,
				// gold round(10) = 10 and speed 40.
				wave.monsterAtts[t] = CreateMonsterAtt(ToFloat(rows[i][2]) * ToFloat(types[t][2]), ToFloat(rows[i][3]) * ToFloat(types[t][3]), ToFloat(types[t][1]));
			}
			monsterWaveAtts[i] = wave;
		}

		rows = LoadTable("dragon");
		dragonAtts = new MonsterAtt[rows.Count];
		for(int i = 0; i < rows.Count; i++)
		{
			// Dragon columns 1 to 3 are hp, gold and speed directly, with no type rates applied.
			dragonAtts[i] = CreateMonsterAtt(ToFloat(rows[i][1]), ToFloat(rows[i][2]), ToFloat(rows[i][3]));
		}
	}

	List<string[]> LoadTable(string name)
	{
		// A missing table makes Resources.Load return null, so the next line throws.
		TextAsset textAsset = Resources.Load("Data/" + name, typeof(TextAsset)) as TextAsset;
		List<string[]> rows = new List<string[]>();
		string[] lines = textAsset.text.Split('\n');

		for(int i = 1; i < lines.Length; i++)
		{
			string line = lines[i].Trim();
			if(line.Length > 0)
			{
				// A plain comma split, so a field cannot contain a comma.
				rows.Add(line.Split(','));
			}
		}
		return rows;
	}

	MonsterAtt CreateMonsterAtt(float hp, float gold, float speed)
	{
		MonsterAtt att = new MonsterAtt();
		// Values are rounded half to even and floored at 1: 0.4 gives 1 and 2.5 gives 2.
		att.hp = System.Math.Max(1L, (long)System.Math.Round(hp));
		att.gold = System.Math.Max(1L, (long)System.Math.Round(gold));
		att.speed = speed;
		return att;
	}

	/// <summary>
	/// Invariant culture makes "1.5" parse the same on any device locale. A malformed cell throws
	/// FormatException.
	/// </summary>
	static int ToInt(string s) { return int.Parse(s, CultureInfo.InvariantCulture); }
	static long ToLong(string s) { return long.Parse(s, CultureInfo.InvariantCulture); }
	static float ToFloat(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static T GetRow<T>(T[] atts, int index) where T : class
	{
		// Indices are 1-based: 1 maps to element 0, and 0 or anything past the end gives null,
		// which callers must handle.
		if(index < 1 || index > atts.Length)
		{
			return null;
		}
		return atts[index - 1];
	}

	public CharacterAtt GetCharacterData(int level)
	{
		return GetRow(characterAtts, level);
	}

	public SkillAtt GetSkillData(int level)
	{
		return GetRow(skillAtts, level);
	}

	public TouchAtt GetTouchData(int level)
	{
		return GetRow(touchAtts, level);
	}

	public MonsterWaveAtt GetMonsterWaveData(int wave)
	{
		return GetRow(monsterWaveAtts, wave);
	}

	public MonsterAtt GetDragonData(int index)
	{
		return GetRow(dragonAtts, index);
	}
}
