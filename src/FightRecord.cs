/*
 * Holds the outcome of one fight as public fields, and can copy them from another record or turn
 * them into one comma-separated line of text.
 */
using System.Text;
using System;

public class FightRecord
{
    public string fid;
    public string username;
    public eHEROPREFAB myHero;
    public bool isWin;
    public int fightsec;
    public DateTime fightDate;
    public bool gotPrize;

    public FightRecord()
    {}
    /// <summary>
    /// Copies every field one by one, the same as Copy below, so the new record doesn't share the
    /// source; a null rh throws on the first read.
    /// </summary>
    public FightRecord(FightRecord rh)
    {
        this.fid = rh.fid;
        this.username = rh.username;
        this.myHero = rh.myHero;
        this.isWin = rh.isWin;
        this.fightsec = rh.fightsec;
        this.fightDate = rh.fightDate;
        this.gotPrize = rh.gotPrize;
    }
    public void Copy(FightRecord rh)
    {
        this.fid = rh.fid;
        this.username = rh.username;
        this.myHero = rh.myHero;
        this.isWin = rh.isWin;
        this.fightsec = rh.fightsec;
        this.fightDate = rh.fightDate;
        this.gotPrize = rh.gotPrize;
    }
    /// <summary>
    /// Writes the fields in declaration order, separated by commas; the bools print as .NET's True
    /// or False, and fightDate goes through ZUtil.GetTimeString with false as its second argument.
    /// </summary>
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.Length = 0;

        sb.Append(fid);
        sb.Append(",");
        sb.Append(username);
        sb.Append(",");
        sb.Append(myHero.ToString());
        sb.Append(",");
        sb.Append(isWin);
        sb.Append(",");
        sb.Append(fightsec);
        sb.Append(",");
        sb.Append(ZUtil.GetTimeString(fightDate, false));
        sb.Append(",");
        sb.Append(gotPrize);
        return sb.ToString();
    }
}
