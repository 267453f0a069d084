/// <summary>Indices into DivisionData.work.valDefDamage used for recovery.</summary>
public enum ENUM_COEFFICIENT_DAMAGE
{
    与HP補正 = 0,
    被HP補正 = 1,
    被DEF = 2,
    被MND = 3,
}

/// <summary>Indices into BTLDefData.condFlg after the twelve condition slots 0 to 11.</summary>
public enum ENUM_CONDFLAG
{
    SE009あんこ = 12,
    SE011_前SC011 = 13,
    SE011_後SC011 = 14,
    SE012_前SC012 = 15,
    SE012_後SC012 = 16,
}

public enum ENUM_DIFFICULTY_RATE
{
    ハード = 3,
}

public enum ENUM_DIFFICULTY_RATE_COEFF
{
    EXハード = 500,
    ノーマル = 1000,
}

public enum ENUM_DOMINION
{
    自 = 0,
}

/// <summary>Drop frames: the number is the index into DropDataSet.drops.</summary>
public enum ENUM_DROP3
{
    簡単得ImgNo0 = 0,
    簡単得ImgNo1 = 1,
    ハード得ImgNo1 = 1,
    ハード得ImgNo2 = 2,
    ベリハImgNo2 = 2,
    ベリハImgNo3 = 3,
    ベリハ得ImgNo3 = 3,
    ベリハ得ImgNo4 = 4,
}

public enum ENUM_ENEMY_ATT
{
    Boss = 1,
}

/// <summary>Bits of the beacon mode: attacks meet invincibility, ailments meet guards as well.</summary>
public enum ENUM_NEGATETYPE
{
    NEGATE_MUTEKI = 1,
    NEGATE_BOUGO = 2,
}

/// <summary>Indices into BTLDefData.negateSkill.</summary>
public enum ENUM_NEGATETYPE_INDEX
{
    IDX1_NEGATE_BOUGO = 1,
    IDX2_NEGATE_MUTEKI = 2,
    IDX3_NEGATE_HAZI = 3,
}

/// <summary>Indices into DivisionData.resist.</summary>
public enum ENUM_RESIST1
{
    火 = 0,
    冷 = 1,
    雷 = 2,
    風 = 3,
    土 = 4,
    光 = 5,
    闇 = 6,
    邪 = 7,
    動 = 8,
    破 = 9,
    治 = 10,
}
