/// <summary> UNIT </summary>
public class BossGrukktgash : Unit_W1_PAWN
{
}
