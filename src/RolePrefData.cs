/*
 * Authoring-enabled component with one Entity field per role kind. Seven fields sit under the
 * Player heading and four under Enemy.
 */
using Unity.Entities;

// 生产角色的数据
[GenerateAuthoringComponent]
public struct RolePrefData : IComponentData
{
    // Player
    public Entity Chicken_A;
    public Entity Dog_A;
    public Entity Cat_A;
    public Entity Cow_A;
    public Entity Hamster_A;
    public Entity Sheep_A;
    public Entity Rabbit_A;
    // Enemy
    public Entity Skeleton;
    public Entity Nothic;
    public Entity Orcs;
    public Entity Evil_Mage;
}
