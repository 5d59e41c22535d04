/// <summary>
/// 烹饪师等级模型。
/// </summary>
public class ChefModel
{
    // 等级
    public int level;
    // 升级需要的下一等级id
    public int next;
    // 产出的料理类
    public int dishid;
    // 烹饪速度
    public float speed;
    // 升级需要制作的菜谱id列表
    public int makeid1;
    public int makeid2;
    public int makeid3;
    public int makeid4;
}
   
/// <summary>
/// 烹饪师(服装)模型。
/// </summary>
public class ChefDressModel 
{
	public int id;
	public string name;
	public int dish_id;
	public string filename;
}
