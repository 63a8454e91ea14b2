/// <summary> UNIT </summary>
public class BossKlein : Unit_G1_SQUIRE
{

}
