/// <summary>
/// Reads per-obstacle float settings from an XML table with one row per eOBSTACLE value, using the
/// enum's integer as the row index. Each getter asserts that the obstacle lies in [LAKE, MAX) and
/// returns one named column from _infoParser, passing 0 as the default. Initialize registers
/// OnParseDone before calling the base Initialize. Once parsing ends, that callback asserts that
/// the row count equals MAX, which keeps the table and the enum in step.
/// </summary>
public class ObstacleParser : XmlParser
{
    public ObstacleParser() : base() { }

    public float GetCheckTime(eOBSTACLE obstacle)
    {
        ZDebug.Assert(obstacle >= eOBSTACLE.LAKE && obstacle < eOBSTACLE.MAX);
        return _infoParser.GetFloatValueAt((int)obstacle, StaticString.STR_KEY_CHECK, 0);
    }

    public float GetSpeed(eOBSTACLE obstacle)
    {
        ZDebug.Assert(obstacle >= eOBSTACLE.LAKE && obstacle < eOBSTACLE.MAX);
        return _infoParser.GetFloatValueAt((int)obstacle, StaticString.STR_KEY_SPEED, 0);
    }

    public float GetDamage(eOBSTACLE obstacle)
    {
        ZDebug.Assert(obstacle >= eOBSTACLE.LAKE && obstacle < eOBSTACLE.MAX);
        return _infoParser.GetFloatValueAt((int)obstacle, StaticString.STR_KEY_DAMAGE, 0);
    }

    public float GetSec(eOBSTACLE obstacle)
    {
        ZDebug.Assert(obstacle >= eOBSTACLE.LAKE && obstacle < eOBSTACLE.MAX);
        return _infoParser.GetFloatValueAt((int)obstacle, StaticString.STR_KEY_SEC, 0);
    }

    public float GetRange(eOBSTACLE obstacle)
    {
        ZDebug.Assert(obstacle >= eOBSTACLE.LAKE && obstacle < eOBSTACLE.MAX);
        return _infoParser.GetFloatValueAt((int)obstacle, StaticString.STR_KEY_RANGE, 0);
    }

    public override void Initialize(string newFileName)
    {
        onParseDone = OnParseDone;
        base.Initialize(newFileName);
    }

    private void OnParseDone(XmlParser parser)
    {
        ZDebug.Assert(parser.GetCount() == (int)eOBSTACLE.MAX);
    }
}
