/// <summary>
/// Plain rows filled by DataManager from its tables. MonsterWaveAtt keeps one MonsterAtt per
/// monster type, indexed from 0, and an out-of-range type throws.
/// </summary>
public class CharacterAtt
{
	public int attack;
	public long upgradeGold;
}

public class SkillAtt
{
	public float skill1Pow;
	public float skill2Pow;
	public long skillUpGold;
}

public class TouchAtt
{
	public float touchPow;
	public long touchUpGold;
}

public class MonsterAtt
{
	public long hp;
	public long gold;
	public float speed;
}

public class MonsterWaveAtt
{
	public int monsterCreateValue;
	public MonsterAtt[] monsterAtts;

	public MonsterAtt GetMonsterAtt(int type)
	{
		return monsterAtts[type];
	}
}
