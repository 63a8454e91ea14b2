/*
 * Holds one passive trigger condition with its percent, seconds, value and price. ToJson nests
 * these fields under a "PassiveCondition" key on top of the base class's JSON, and Copy pulls
 * every field from another instance.
 */
using UnityEngine;
using SimpleJSON;

public class PassiveCondition : ZDataBase
{
    public eCONDITION condition = eCONDITION.MAX;
    public float percent = 0.0f;
    public float sec = 0.0f;
    public float value = 0.0f;
    public sPrice priceInfo = default(sPrice);

    public override JSONClass ToJson()
    {
        // The base JSON is built first, so the nested block sits beside the base fields instead of
        // replacing them.
        JSONClass json = base.ToJson();

        JSONClass newJson = new JSONClass();
        // Every value is written as its ToString text, so readers must parse strings back into
        // enum, float and bool.
        newJson["condition"] = condition.ToString();
        newJson["percent"] = percent.ToString();
        newJson["sec"] = sec.ToString();
        newJson["value"] = value.ToString();
        newJson["priceGold"] = priceInfo.isGold.ToString();
        // Of the price, only isGold and price are written here, while Copy also carries count.
        newJson["price"] = priceInfo.price.ToString();

        json["PassiveCondition"] = newJson;

        return json;
    }

    public void Copy(PassiveCondition rh)
    {
        this.condition = rh.condition;
        this.percent = rh.percent;
        this.sec = rh.sec;
        this.value = rh.value;
        this.priceInfo.isGold = rh.priceInfo.isGold;
        this.priceInfo.price = rh.priceInfo.price;
        this.priceInfo.count = rh.priceInfo.count;
    }
}
