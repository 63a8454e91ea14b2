/// <summary> UNIT </summary>
public class BossKarcasiss : Unit_W1_PAWN
{
}
