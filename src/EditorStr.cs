/*
 * Maps card field names, enum names and type names to the labels shown in the card editor. The
 * constructor fills the table once. Get looks a name up and falls back to the name itself, so
 * callers always get printable text.
 */
using System.Collections.Generic;

public class EditorStr: Singleton<EditorStr>
{
    /// <summary>
    /// Public and replaceable; Get throws if it is set to null.
    /// </summary>
    public Dictionary<string,string> CardStr; 
    /// <summary>
    /// Returns the label when the key exists and its label is not empty, and otherwise returns the
    /// key unchanged. "HP" gives "血量", "CID" gives "CID" because its label is empty, and an unknown
    /// "Foo" gives "Foo".
    /// </summary>
    public string Get(string str)
    {
        if (CardStr.ContainsKey(str))
        {
            if (CardStr[str] != "")
            {
                return CardStr[str];
            }
        }
        return str;
    }
    
    public EditorStr()
    {
        // Keys must stay unique, because Add throws on a repeated key and the constructor would
        // fail. An empty label keeps a name listed while it is still shown raw.
        Dictionary<string ,string> dir= new Dictionary<string, string>();
        dir.Add("CID","");
        dir.Add("Version","");
        dir.Add("Quality","品质");
        dir.Add("Star","星级");
        dir.Add("CType","类型");
        dir.Add("CName","名字");
        dir.Add("CTextDict","描述");
        dir.Add("IsLock","锁定");
        dir.Add("CPirce","价格");
        dir.Add("Consume","消耗");
        dir.Add("CardObj","");
        dir.Add("IconPath","图标路径");
        dir.Add("CCards","------功能------");
        dir.Add("RoleID","兵种ID");
        dir.Add("RoleNum","数量");
        dir.Add("HP","血量");
        dir.Add("Damage","伤害");
        dir.Add("Defense","防御");
        dir.Add("AttackRange","射程");
        dir.Add("AttackSpeed","攻速");
        dir.Add("CritRate","暴击率");
        dir.Add("MoveSpeed","移动速度");
        dir.Add("Type","法术");
        dir.Add("SkillID","法术ID");
        dir.Add("Duration","持续时间");
        dir.Add("Range","范围");
        dir.Add("applyType","作用对象");
        dir.Add("CurVaule","数值");
        dir.Add("SecondParam","浮动参数");
        dir.Add("HeroID","英雄ID");
        dir.Add("EyeRange","锁敌范围");
        dir.Add("Neer_Single","近战单体");
        dir.Add("Neer_Zone","近战群体");
        dir.Add("Far_Single","远程单体");
        dir.Add("Far_Zone","远程群体");
        dir.Add("bulletType","攻击对象");
        dir.Add("roleType","角色类型");
        dir.Add("None","无");
        dir.Add("Power","能量");
        dir.Add("Vertigo","眩晕");
        dir.Add("Frozen","冰冻");
        dir.Add("Poison","中毒");
        dir.Add("Burn","燃烧");
        dir.Add("OneSelf","自己");
        dir.Add("Team","友人");
        dir.Add("TeamItem","友方物体");
        dir.Add("TeamAll","所有友方");
        dir.Add("Enemy","敌人");
        dir.Add("EnemyItem","敌方物体");
        dir.Add("EnemyAll","所有敌方");
        dir.Add("AllItem","所有物体");
        dir.Add("AllRole","所有人");
        dir.Add("All","全场");
        dir.Add("White","白");
        dir.Add("Green","绿");
        dir.Add("Bule","蓝");
        dir.Add("Purple","紫");
        CardStr = dir;
    }
    
}
