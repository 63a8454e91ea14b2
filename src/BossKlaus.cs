/// <summary> UNIT </summary>
public class BossKlaus : Unit_G1_SQUIRE
{

}
