/// <summary> UNIT </summary>
public class BossArouraios : Unit_R1_THIEF
{

}
