/*
 * Monster or summon as a combatant; the constructor gives it an empty Ability so stat reads during
 * Attack have an object.
 */
using Components.Entities;

namespace Components.Actors
{
    /// <summary>
    /// 怪物或召唤物
    /// </summary>
    public class MonsterObject : ActorObject
    {
        public bool isMonster;
        public Monster MonsterData;

        public MonsterObject()
        {
            Ability = new Ability();
        }
    }
}
