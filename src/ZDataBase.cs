/*
 * A base data type whose ToJson returns an empty JSONClass and whose ToString serializes whatever
 * ToJson returns, so a subclass that overrides ToJson changes both results.
 */
using SimpleJSON;

public class ZDataBase
{
    public ZDataBase() {
    }
    
    /// <summary>
    /// The string argument is ignored here, and Create passes its input straight to this
    /// constructor.
    /// </summary>
    public ZDataBase(string strData) {
    }
    
    //------------------------------------------------------------//
    public virtual JSONClass ToJson() {
        return new JSONClass();
    }
    
    //------------------------------------------------------------//
    public virtual string ToString() {
        return ToJson().ToString();
    }
    
    //------------------------------------------------------------//
    public static ZDataBase Create(string strData) {
        return new ZDataBase(strData);
    }
}
