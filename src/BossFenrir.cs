/// <summary> UNIT </summary>
public class BossFenrir : Unit_W1_PAWN
{
}
