// Game server stand-in (not the game's real server): its world, read from world.json with
// System.Text.Json into the project's entity classes and kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Components.Entities;

namespace GameServer
{
    /// <summary>
    /// A character and what the server keeps for it beside its HumData.
    /// </summary>
    public class Character
    {
        public HumData Hum;
        public int UserId;
        /// <summary>
        /// The day of the last sign-in, yyyy-MM-dd.
        /// </summary>
        public string SignedOn;
        public string ClearSettings;
        public AutoFight AutoFight;
        /// <summary>
        /// Buffs running at start: HumData time property name (or nExpTime) → minutes from now.
        /// </summary>
        public Dictionary<string, int> BuffMinutes;
    }

    public class GiftCode
    {
        public string Code, Pwd, UsedBy;
        public int Gold, Diamond;
    }

    /// <summary>
    /// A crafting request's price and the catalogue item it gives.
    /// </summary>
    public class Recipe
    {
        public int Gold, Diamond, ItemID;
    }

    public class World
    {
        public string SystemMessage, AutoFightResult;
        public int SignInGold, Draws, Digs;
        public List<Users> Users;
        public List<Character> Characters;
        /// <summary>
        /// The item catalogue; HumItems rows name theirs by Items.ItemID.
        /// </summary>
        public List<Items> Items;
        public List<Magic> Magics;
        /// <summary>
        /// Every character's items. StoreWhere: 0 bag, >0 worn slot, -1 warehouse, -3 listed for sale.
        /// </summary>
        public List<HumItems> HumItems;
        public List<HumMagic> Skills;
        /// <summary>
        /// GetShopInfo's stdMode argument → catalogue ItemIDs.
        /// </summary>
        public Dictionary<string, List<int>> Shops;
        public List<Map> Maps;
        public List<MonsterInMap> MonsterInMap;
        public List<Monster> Monsters;
        public List<Guild> Guilds;
        public List<GuildPerson> GuildPersons;
        public List<GuildApplication> GuildApplications;
        public List<Sale> Sales;
        public List<GiftCode> GiftCodes;
        public List<int> DrawPrizes;
        public Dictionary<string, Recipe> Crafts;

        public static World Load(string path)
        {
            var options = new JsonSerializerOptions { IncludeFields = true, ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
            var w = JsonSerializer.Deserialize<World>(File.ReadAllText(path), options);
            foreach (var i in w.HumItems)
            {
                i.Items = w.Items.First(x => x.ItemID == i.Items.ItemID);
                i.Count = Math.Max(i.Count, 1);
            }
            foreach (var m in w.Skills)
            {
                m.MagicInfo = w.Magics.First(x => x.MagicID == m.MagicID);
            }
            foreach (var s in w.Sales)
            {
                s.HumItems = w.HumItems.First(x => x.Idx == s.HIId.ToString());
                // a listing without AddTime was put up an hour ago
                s.AddTime = s.AddTime == default ? DateTime.Now.AddHours(-1) : s.AddTime;
            }
            foreach (var c in w.Characters.Where(x => x.BuffMinutes != null))
            {
                foreach (var b in c.BuffMinutes)
                {
                    var p = typeof(HumData).GetProperty(b.Key);
                    DateTime end = DateTime.Now.AddMinutes(b.Value);
                    p.SetValue(c.Hum, p.PropertyType == typeof(string) ? end.ToString("yyyy-MM-dd HH:mm:ss") : end);
                }
            }
            return w;
        }
    }
}
