// Game server stand-in (not the game's real server): listens on loopback, reads the client's requests
// through the Photon replacement's Protocol and answers each from the in-memory World.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using Components.Entities;
using Components.Processors;
using ExitGames.Client.Photon;

namespace GameServer
{
    public class Server
    {
        /// <summary>
        /// The in-memory world; every request is handled under one lock, so read it between requests.
        /// </summary>
        public World World;
        /// <summary>
        /// One line per request received, e.g. `[server] DressItem {"Idx":"12",...}`.
        /// </summary>
        public List<string> Log = new List<string>();

        private static readonly JsonSerializerOptions LogJson = new JsonSerializerOptions { IncludeFields = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        private readonly object gate = new object();
        private readonly List<Client> clients = new List<Client>();
        private TcpListener listener;

        private class Client
        {
            public TcpClient Tcp;
            public Stream Stream;
            public readonly object WriteLock = new object();
            /// <summary>
            /// The character this connection logged in (GetUserHumData).
            /// </summary>
            public string Name;
            /// <summary>
            /// The sale list last asked for; sale changes answer with this page.
            /// </summary>
            public SaleType Sales = new SaleType { TypeId = -1 };
        }

        public Server(string worldPath)
        {
            World = World.Load(worldPath);
        }

        /// <summary>
        /// Listens on 127.0.0.1 (port 0 = a free port) and returns the port.
        /// </summary>
        public int Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true, Name = "GameServer" }.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        public void Stop()
        {
            listener.Stop();
            DropClients();
        }

        /// <summary>
        /// Closes every client socket (the clients see a dropped link).
        /// </summary>
        public void DropClients()
        {
            lock (gate)
            {
                foreach (var c in clients)
                {
                    c.Tcp.Close();
                }
            }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    var tcp = listener.AcceptTcpClient();
                    var c = new Client { Tcp = tcp, Stream = tcp.GetStream() };
                    lock (gate)
                    {
                        clients.Add(c);
                    }
                    new Thread(() => Serve(c)) { IsBackground = true, Name = "GameServer client" }.Start();
                }
            }
            catch (Exception)
            {
                // the listener was stopped
            }
        }

        private void Serve(Client c)
        {
            try
            {
                while (Protocol.Read(c.Stream, out byte kind, out byte code, out Dictionary<byte, object> parameters))
                {
                    parameters.TryGetValue(0, out object arg);
                    lock (gate)
                    {
                        try
                        {
                            Handle(c, (OperationCode)code, arg);
                        }
                        catch (Exception e) when (!(e is IOException))
                        {
                            Note("error in " + (OperationCode)code + ": " + e.Message);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // the link dropped
            }
            lock (gate)
            {
                clients.Remove(c);
            }
            c.Tcp.Close();
        }

        private void Note(string line)
        {
            line = "[server] " + line;
            lock (Log)
            {
                Log.Add(line);
            }
            Console.WriteLine(line);
        }

        private void Send(Client c, byte kind, ReplyCode code, object payload)
        {
            var parameters = new Dictionary<byte, object> { [0] = Operations.Pack(payload) };
            try
            {
                lock (c.WriteLock)
                {
                    Protocol.Write(c.Stream, kind, (byte)code, parameters);
                }
            }
            catch (Exception)
            {
                // that client is gone
            }
        }

        private void Reply(Client c, ReplyCode code, object payload) => Send(c, Protocol.Response, code, payload);

        private void Push(Client c, ReplyCode code, object payload) => Send(c, Protocol.Event, code, payload);

        private Character Hum(int idx) => World.Characters.Find(x => x.Hum.nIdx == idx);

        private Character Hum(string name) => World.Characters.Find(x => x.Hum.sChrName == name);

        private HumItems Item(HumItems request) => World.HumItems.Find(x => x.Idx == request.Idx);

        private List<HumItems> ItemsOf(int idx, Func<int, bool> where) => World.HumItems.Where(x => x.HumIdx == idx && where(x.StoreWhere)).ToList();

        private List<HumMagic> SkillsOf(int idx) => World.Skills.Where(x => x.HumIdx == idx).ToList();

        private GuildPerson MemberOf(string name) => World.GuildPersons.Find(x => x.PersonName == name);

        /// <summary>
        /// The worn slot of an item kind, as the client's GetItemDressIndex (0: not wearable).
        /// </summary>
        private static int Slot(int stdMode) => stdMode switch
        {
            5 or 6 or 17 => 8, 10 or 11 => 4, 15 or 16 => 1, 19 or 20 or 21 => 2, 22 or 23 => 6, 24 => 3, 26 => 5,
            30 => 10, 50 => 11, 51 => 12, 52 => 9, 53 => 13, 54 => 14, _ => 0
        };

        /// <summary>
        /// Quality as the client colours it: 0 white, 1 blue, 2 yellow, 3+ red.
        /// </summary>
        private static int Bonus(HumItems i) => i.AC + i.DC + i.MAC + i.Luck + i.MC + i.MP + i.HP + i.SC;

        /// <summary>
        /// Sale categories 1..5: weapons, accessories, armour, materials, others.
        /// </summary>
        private static int Category(int stdMode) => stdMode switch
        {
            5 or 6 or 17 => 1, (>= 19 and <= 24) or 26 or 30 => 2, 10 or 11 or 15 or 16 or (>= 50 and <= 53) => 3,
            43 or 55 => 4, _ => 5
        };

        private string NextIdx() => (World.HumItems.Select(x => int.Parse(x.Idx)).DefaultIfEmpty(0).Max() + 1).ToString();

        /// <summary>
        /// Puts one catalogue item in the bag (on an existing stack unless it is wearable).
        /// </summary>
        private HumItems Give(int idx, int itemId)
        {
            Items item = World.Items.First(x => x.ItemID == itemId);
            HumItems have = World.HumItems.Find(x => x.HumIdx == idx && x.StoreWhere == 0 && x.Items.ItemID == itemId && Slot(item.StdMode) == 0);
            if (have != null)
            {
                have.Count++;
                return have;
            }
            have = new HumItems { Idx = NextIdx(), HumIdx = idx, Items = item, Count = 1, StoreWhere = 0 };
            World.HumItems.Add(have);
            return have;
        }

        private void Sell(HumItems i)
        {
            Hum(i.HumIdx).Hum.nGold += i.Items.Price * i.Count;
            World.HumItems.Remove(i);
        }

        /// <summary>
        /// A crafting request: false when the recipe's gold or diamonds are lacking.
        /// </summary>
        private bool Craft(Character h, string recipe)
        {
            if (h == null || !World.Crafts.TryGetValue(recipe, out Recipe r) || h.Hum.nGold < r.Gold || h.Hum.nGameDiamond < r.Diamond)
            {
                return false;
            }
            h.Hum.nGold -= r.Gold;
            h.Hum.nGameDiamond -= r.Diamond;
            Give(h.Hum.nIdx, r.ItemID);
            return true;
        }

        private List<Sale> SalesOf(int type) => World.Sales.Where(s => type == -1 || (type < 0 ? s.SalerId == -type : Category(s.HumItems.Items.StdMode) == type)).ToList();

        private List<Sale> Page(SaleType st) => SalesOf(st.TypeId).Skip(st.PageIndex * 10).Take(10).ToList();

        /// <summary>
        /// A plain fight log: meeting, one hit, and the closing "打败了" line of the winner.
        /// </summary>
        private static List<FightMessage> Fight(string tag, string a, int aHp, int aMp, string b, int bHp, int bMp, bool aWins, int exp)
        {
            FightMessage Line(string skill, string message, int aLife, int bLife) => new FightMessage
            {
                AttackerName = a, AttackerLife = aLife, AttackerMp = aMp, DefenserName = b, DefenserLife = bLife, DefenserMp = bMp,
                SkillName = skill, Message = message
            };
            var list = new List<FightMessage>
            {
                Line("碰到了", tag + a + " VS " + b, aHp, bHp),
                Line("物理攻击", a + "攻击了" + b, aHp, bHp / 2)
            };
            list.Add(aWins
                ? new FightMessage { AttackerName = a, AttackerLife = aHp, AttackerMp = aMp, DefenserName = b, DefenserMp = bMp, SkillName = "打败了", Message = a + "打败了" + b, Exp = exp }
                : new FightMessage { AttackerName = b, AttackerLife = bHp / 2, AttackerMp = bMp, DefenserName = a, DefenserMp = aMp, SkillName = "打败了", Message = b + "打败了" + a });
            return list;
        }

        private void Handle(Client c, OperationCode op, object raw)
        {
            // unpacks the argument and logs the request with it
            T Arg<T>()
            {
                T value = Operations.Unpack<T>(raw);
                Note(op + (value == null ? string.Empty : " " + JsonSerializer.Serialize(value, value.GetType(), LogJson)));
                return value;
            }
            switch (op)
            {
                case OperationCode.GetUserHumData:
                {
                    Character h = Hum(Arg<HumInfo>().sChrName);
                    if (h != null)
                    {
                        foreach (var other in clients.Where(x => x != c && x.Name == h.Hum.sChrName))
                        {
                            Push(other, ReplyCode.OnGetForceExits, null);
                            other.Name = null;
                        }
                        c.Name = h.Hum.sChrName;
                    }
                    Reply(c, ReplyCode.OnGetMainHumData, h?.Hum);
                    break;
                }
                case OperationCode.BroadCoastUserLogin:
                {
                    string name = Arg<string>();
                    foreach (var other in clients.Where(x => x != c))
                    {
                        Push(other, ReplyCode.OnGetBroadCastMassage, "【系统】：玩家【" + name + "】上线了！");
                    }
                    Reply(c, ReplyCode.OnGetUserDataResult, World.Users.Find(u => u.Userid == Hum(name)?.UserId) ?? new Users());
                    break;
                }
                case OperationCode.GetMapList:
                    Arg<Map>();
                    Reply(c, ReplyCode.OnGetMapList, World.Maps);
                    break;
                case OperationCode.GetUserDressInfo:
                    Reply(c, ReplyCode.OnGetHumDressList, ItemsOf(Arg<HumDataIndex>().nIdx, w => w > 0));
                    break;
                case OperationCode.GetUserPackageInfo:
                    Reply(c, ReplyCode.OnGetHumPackageList, ItemsOf(Arg<HumDataIndex>().nIdx, w => w == 0));
                    break;
                case OperationCode.GetOtherUserDressInfo:
                    Reply(c, ReplyCode.OnGetOtherHumDressList, ItemsOf(Arg<HumDataIndex>().nIdx, w => w > 0));
                    break;
                case OperationCode.UseItem:
                case OperationCode.DressItem:
                case OperationCode.DressOutItem:
                case OperationCode.SoldItem:
                {
                    HumItems request = Arg<HumItems>();
                    HumItems i = Item(request);
                    if (i != null && op == OperationCode.UseItem && i.StoreWhere == 0 && --i.Count <= 0)
                    {
                        World.HumItems.Remove(i);
                    }
                    if (i != null && op == OperationCode.DressItem && i.StoreWhere == 0 && Slot(i.Items.StdMode) > 0)
                    {
                        ItemsOf(i.HumIdx, w => w == Slot(i.Items.StdMode)).ForEach(x => x.StoreWhere = 0);
                        i.StoreWhere = Slot(i.Items.StdMode);
                    }
                    if (i != null && op == OperationCode.DressOutItem && i.StoreWhere > 0)
                    {
                        i.StoreWhere = 0;
                    }
                    if (i != null && op == OperationCode.SoldItem && i.StoreWhere == 0)
                    {
                        Sell(i);
                    }
                    Reply(c, ReplyCode.OnGetHumPackageAndDressList, ItemsOf(i?.HumIdx ?? request.HumIdx, w => w >= 0));
                    break;
                }
                case OperationCode.BuyItemInShop:
                {
                    HumItems request = Arg<HumItems>();
                    Character h = Hum(request.HumIdx);
                    Items item = World.Items.Find(x => x.ItemID == request.Items.ItemID);
                    if (h != null && item != null)
                    {
                        HumData d = h.Hum;
                        if (item.AniCount == 8 && d.nIncSpell >= item.Stock)
                        {
                            d.nIncSpell -= item.Stock;
                            Give(d.nIdx, item.ItemID);
                        }
                        else if (item.AniCount != 8 && item.StdMode == 3 && d.nGameDiamond >= item.Stock)
                        {
                            d.nGameDiamond -= item.Stock;
                            Give(d.nIdx, item.ItemID);
                        }
                        else if (item.AniCount != 8 && item.StdMode != 3 && d.nGold >= item.Price)
                        {
                            d.nGold -= item.Price;
                            Give(d.nIdx, item.ItemID);
                        }
                    }
                    Reply(c, ReplyCode.OnGetHumPackageAndDressList, ItemsOf(request.HumIdx, w => w >= 0));
                    break;
                }
                case OperationCode.AutoSellItems:
                {
                    // sChrName carries the kinds to sell: 0 white, 1 blue, 2 yellow (wearables), -4 books
                    HumDataIndex request = Arg<HumDataIndex>();
                    string[] kinds = (request.sChrName ?? string.Empty).Split(',');
                    foreach (var i in ItemsOf(request.nIdx, w => w == 0))
                    {
                        string kind = i.Items.StdMode == 4 ? "-4" : Slot(i.Items.StdMode) > 0 ? Bonus(i).ToString() : null;
                        if (kind != null && kinds.Contains(kind))
                        {
                            Sell(i);
                        }
                    }
                    Reply(c, ReplyCode.OnGetHumPackageAndDressList, ItemsOf(request.nIdx, w => w >= 0));
                    break;
                }
                case OperationCode.GetUserStoreInfo:
                    Reply(c, ReplyCode.OnGetHumStoreList, ItemsOf(Arg<int>(), w => w == -1));
                    break;
                case OperationCode.PutItemInStore:
                case OperationCode.PutItemOutStore:
                {
                    HumItems request = Arg<HumItems>();
                    HumItems i = Item(request);
                    int from = op == OperationCode.PutItemInStore ? 0 : -1;
                    if (i != null && i.StoreWhere == from)
                    {
                        i.StoreWhere = -1 - from;
                    }
                    Reply(c, ReplyCode.OnGetHumStoreList, ItemsOf(i?.HumIdx ?? request.HumIdx, w => w == -1));
                    break;
                }
                case OperationCode.GetShopInfo:
                {
                    World.Shops.TryGetValue(Arg<int>().ToString(), out List<int> ids);
                    Reply(c, ReplyCode.OnGetShopItems, (ids ?? new List<int>()).Select(id => new HumItems
                    {
                        Idx = id.ToString(), Items = World.Items.First(x => x.ItemID == id), Count = 1, StoreWhere = -2
                    }).ToList());
                    break;
                }
                case OperationCode.GetSkillList:
                    Reply(c, ReplyCode.OnGetSkillList, SkillsOf(Arg<HumDataIndex>().nIdx));
                    break;
                case OperationCode.UseSkill:
                {
                    HumMagicIndex request = Arg<HumMagicIndex>();
                    World.Skills.Where(x => x.HumIdx == request.HumIdx && x.MagicID == request.MagicID).ToList().ForEach(x => x.IsInUse = request.IsInUse);
                    Reply(c, ReplyCode.OnGetSkillList, SkillsOf(request.HumIdx));
                    break;
                }
                case OperationCode.GetAutoFightResult:
                    Arg<string>();
                    Reply(c, ReplyCode.OnGetAutoFightResult, World.AutoFightResult);
                    break;
                case OperationCode.GetSystemMassage:
                    Arg<object>();
                    Reply(c, ReplyCode.OnGetBroadCastMassage, World.SystemMessage);
                    break;
                case OperationCode.GetMonsterInMap:
                {
                    string map = Arg<MonsterInMap>().MapCode;
                    Reply(c, ReplyCode.OnGetMonsterInMap, World.MonsterInMap.Where(x => x.MapCode == map).ToList());
                    break;
                }
                case OperationCode.FightWithMonsterIOS:
                {
                    string name = Arg<HumFightMonster>().MonsterName;
                    Reply(c, ReplyCode.ReturnGetMonsterResult, World.Monsters.Find(x => x.Name == name));
                    break;
                }
                case OperationCode.CheckFightResult:
                {
                    // the kill's experience is added; nothing else (no drops)
                    HumFightMonster request = Arg<HumFightMonster>();
                    Monster m = World.Monsters.Find(x => x.Name == request.MonsterName);
                    Character h = Hum(request.HumName);
                    if (m != null && h != null)
                    {
                        h.Hum.ablility.Exp += m.Exp;
                    }
                    Reply(c, ReplyCode.ReturnCheckFightResult, new FightMessage
                    {
                        AttackerName = request.HumName, DefenserName = request.MonsterName, SkillName = "打败了", Exp = m?.Exp ?? 0,
                        Message = m != null ? "【系统】：打败了" + m.Name + "，获得经验" + m.Exp : "【系统】：战斗结果已确认"
                    });
                    break;
                }
                case OperationCode.FightWithHum:
                {
                    // the higher level wins; a tie goes to the challenger
                    HumFightHum request = Arg<HumFightHum>();
                    HumData a = Hum(request.HumName).Hum, b = Hum(request.OtherHumName).Hum;
                    Reply(c, ReplyCode.OnGetFightMessage, Fight("竞技场天梯：", a.sChrName, a.ablility.MaxHp, a.ablility.MaxMp,
                        b.sChrName, b.ablility.MaxHp, b.ablility.MaxMp, a.ablility.Level >= b.ablility.Level, 0));
                    break;
                }
                case OperationCode.EnterTower:
                {
                    // floor n is fought against monster n (round the monster list); one tower fight is spent
                    Tower request = Arg<Tower>();
                    HumData d = Hum(request.HumName).Hum;
                    Monster m = World.Monsters[(Math.Max(request.Id, 1) - 1) % World.Monsters.Count];
                    if (d.TowerFightCount <= 0)
                    {
                        Reply(c, ReplyCode.OnGetFightMessage, new List<FightMessage>
                        {
                            new FightMessage { AttackerName = d.sChrName, DefenserName = m.Name, SkillName = string.Empty, Message = "今天的通天塔次数已经用完！" }
                        });
                        break;
                    }
                    d.TowerFightCount--;
                    Reply(c, ReplyCode.OnGetFightMessage, Fight("通天塔第" + request.Id + "层：", d.sChrName, d.ablility.MaxHp, d.ablility.MaxMp,
                        m.Name, m.HP, m.MP, true, m.Exp));
                    break;
                }
                case OperationCode.GetTopLevelHumData:
                    Arg<object>();
                    Reply(c, ReplyCode.OnGetTopLevelHum, World.Characters.Select(x => x.Hum).OrderByDescending(x => x.ablility.Level).ToList());
                    break;
                case OperationCode.GetTopJJCHumData:
                    Arg<int>();
                    Reply(c, ReplyCode.OnGetTopJJCHum, World.Characters.Select(x => x.Hum).OrderByDescending(x => x.nPKPoint).ToList());
                    break;
                case OperationCode.GetOtherUserHumData:
                    Reply(c, ReplyCode.OnGetOtherHumData, Hum(Arg<HumInfo>().sChrName)?.Hum);
                    break;
                case OperationCode.DigMineral:
                {
                    // the finds take turns through the catalogue's minerals (StdMode 43) and go to the bag
                    int idx = Arg<HumDataIndex>().nIdx;
                    List<Items> minerals = World.Items.Where(x => x.StdMode == 43).ToList();
                    Items found = minerals[World.Digs++ % minerals.Count];
                    Give(idx, found.ItemID);
                    Reply(c, ReplyCode.OnGetMineral, found);
                    break;
                }
                case OperationCode.MakeItem:
                {
                    // costs 100000 × (MakeCount + 1) gold; a weapon already forged 3 times or more breaks;
                    // a refusal (an unknown item, too little gold) carries no item
                    HumItems i = Item(Arg<HumItems>());
                    HumData d = i == null ? null : Hum(i.HumIdx)?.Hum;
                    int cost = 100000 * ((i?.MakeCount ?? 0) + 1);
                    HumItems result = null;
                    if (d != null && d.nGold >= cost)
                    {
                        d.nGold -= cost;
                        if (i.MakeCount >= 3)
                        {
                            World.HumItems.Remove(i);
                            i = new HumItems { Idx = i.Idx, HumIdx = -1, Items = i.Items };
                        }
                        else
                        {
                            i.MakeCount++;
                            i.Maker = d.sChrName;
                        }
                        result = i;
                    }
                    Reply(c, ReplyCode.OnGetMakeItemResult, result);
                    break;
                }
                case OperationCode.MakeFly:
                {
                    MakeFly request = Arg<MakeFly>();
                    Reply(c, ReplyCode.OnGetMakeFlyResult, Craft(Hum(request.HumIdx), "MakeFly" + request.Type));
                    break;
                }
                case OperationCode.MakeBook:
                    Reply(c, ReplyCode.OnGetMakeBookResult, Craft(Hum(Arg<int>()), "MakeBook"));
                    break;
                case OperationCode.MakeEquip:
                    Reply(c, ReplyCode.OnGetMakeEquipResult, Craft(Hum(Arg<int>()), "MakeEquip"));
                    break;
                case OperationCode.ChangeLuckItem:
                {
                    // 50 diamonds: the worn weapon's luck moves onto this weapon
                    HumItems i = Item(Arg<HumItems>());
                    HumData d = i == null ? null : Hum(i.HumIdx).Hum;
                    HumItems worn = i == null ? null : ItemsOf(i.HumIdx, w => w == 8).FirstOrDefault();
                    bool ok = i != null && (i.Items.StdMode == 5 || i.Items.StdMode == 6) && worn != null && worn != i && d.nGameDiamond >= 50;
                    if (ok)
                    {
                        d.nGameDiamond -= 50;
                        i.Luck += worn.Luck;
                        worn.Luck = 0;
                    }
                    Reply(c, ReplyCode.OnChangeLuckResult, ok);
                    break;
                }
                case OperationCode.PowerEquipItem:
                {
                    // MakeCount + 1 diamonds: the stat the request sets to 1 is added, MakeCount + 1 (at most 10)
                    HumItems request = Arg<HumItems>();
                    HumItems i = Item(request);
                    HumData d = i == null ? null : Hum(i.HumIdx).Hum;
                    int m = i?.Items.StdMode ?? 0;
                    bool ok = i != null && ((m >= 19 && m <= 24) || m == 26 || m == 30) && i.MakeCount < 10 && d.nGameDiamond >= i.MakeCount + 1;
                    if (ok)
                    {
                        d.nGameDiamond -= i.MakeCount + 1;
                        i.AC += request.AC; i.DC += request.DC; i.MAC += request.MAC; i.MC += request.MC;
                        i.SC += request.SC; i.HP += request.HP; i.MP += request.MP; i.Luck += request.Luck;
                        i.MakeCount++;
                    }
                    Reply(c, ReplyCode.OnPowerEquipItemResult, ok);
                    break;
                }
                case OperationCode.CheckCDK:
                {
                    CDK request = Arg<CDK>();
                    GiftCode g = World.GiftCodes.Find(x => x.Code == request.cdk && x.Pwd == request.PWD && x.UsedBy == null);
                    Character h = Hum(request.sCharName);
                    if (g != null && h != null)
                    {
                        g.UsedBy = h.Hum.sChrName;
                        h.Hum.nGold += g.Gold;
                        h.Hum.nGameDiamond += g.Diamond;
                    }
                    Reply(c, ReplyCode.OnGetCDKResult, g != null && h != null);
                    break;
                }
                case OperationCode.HumSign:
                {
                    Character h = Hum(Arg<HumSign>().HumIdx);
                    string today = DateTime.Today.ToString("yyyy-MM-dd");
                    bool ok = h != null && h.SignedOn != today;
                    if (ok)
                    {
                        h.SignedOn = today;
                        h.Hum.nGold += World.SignInGold;
                    }
                    Reply(c, ReplyCode.OnGetSignResult, ok);
                    break;
                }
                case OperationCode.SpeakBroadCast:
                {
                    string line = Arg<Speak>().SpeakContent;
                    clients.ForEach(x => Push(x, ReplyCode.OnGetBroadCastMassage, line));
                    break;
                }
                case OperationCode.GetSaleListTotalCount:
                    c.Sales = new SaleType { TypeId = Arg<int>() };
                    Reply(c, ReplyCode.OnGetSaleListCountResult, SalesOf(c.Sales.TypeId).Count);
                    break;
                case OperationCode.GetSaleList:
                    c.Sales = Arg<SaleType>();
                    Reply(c, ReplyCode.OnGetSaleListResult, Page(c.Sales));
                    break;
                case OperationCode.PutItemInSale:
                {
                    // the whole stack or part of it (a new row) is listed; the fee is 1 diamond
                    Sale request = Arg<Sale>();
                    HumItems i = Item(request.HumItems);
                    Character h = i == null ? null : Hum(i.HumIdx);
                    int n = request.HumItems.Count;
                    if (h != null && i.StoreWhere == 0 && n >= 1 && n <= i.Count && request.Diamond >= 1 && h.Hum.nGameDiamond >= 1)
                    {
                        h.Hum.nGameDiamond -= 1;
                        if (n < i.Count)
                        {
                            i.Count -= n;
                            i = Operations.Unpack<HumItems>(Operations.Pack(i));
                            i.Idx = NextIdx();
                            i.Count = n;
                            World.HumItems.Add(i);
                        }
                        i.StoreWhere = -3;
                        World.Sales.Add(new Sale
                        {
                            Id = World.Sales.Select(x => x.Id).DefaultIfEmpty(0).Max() + 1, HIId = int.Parse(i.Idx), HumItems = i,
                            Diamond = request.Diamond, Saler = h.Hum.sChrName, SalerId = h.Hum.nIdx, AddTime = DateTime.Now
                        });
                    }
                    c.Sales.PageIndex = 0;
                    Reply(c, ReplyCode.OnGetSaleListResult, Page(c.Sales));
                    break;
                }
                case OperationCode.BuySaleItem:
                {
                    Sale request = Arg<Sale>();
                    Sale s = World.Sales.Find(x => x.Id == request.Id);
                    Character buyer = Hum(request.Buyer) ?? Hum(c.Name);
                    if (s != null && buyer != null && buyer.Hum.nIdx != s.SalerId && buyer.Hum.nGameDiamond >= s.Diamond)
                    {
                        buyer.Hum.nGameDiamond -= s.Diamond;
                        Hum(s.SalerId).Hum.nGameDiamond += s.Diamond;
                        s.HumItems.HumIdx = buyer.Hum.nIdx;
                        s.HumItems.StoreWhere = 0;
                        World.Sales.Remove(s);
                    }
                    Reply(c, ReplyCode.OnGetSaleListResult, Page(c.Sales));
                    break;
                }
                case OperationCode.CancleSaleItem:
                {
                    // a listing can be withdrawn 24 hours after it was put up
                    int id = Arg<Sale>().Id;
                    Sale s = World.Sales.Find(x => x.Id == id);
                    if (s != null && (DateTime.Now - s.AddTime).TotalHours >= 24)
                    {
                        s.HumItems.StoreWhere = 0;
                        World.Sales.Remove(s);
                    }
                    Reply(c, ReplyCode.OnGetSaleListResult, Page(c.Sales));
                    break;
                }
                case OperationCode.CreateNewGuild:
                {
                    Guild request = Arg<Guild>();
                    bool ok = !string.IsNullOrWhiteSpace(request.GuildName) && Hum(request.GuildMaster) != null
                        && MemberOf(request.GuildMaster) == null && !World.Guilds.Any(x => x.GuildName == request.GuildName);
                    if (ok)
                    {
                        var g = new Guild
                        {
                            Id = World.Guilds.Select(x => x.Id).DefaultIfEmpty(0).Max() + 1, GuildName = request.GuildName.Trim(),
                            GuildMaster = request.GuildMaster, Level = 1, Num = 1, LimitLevel = 1
                        };
                        World.Guilds.Add(g);
                        World.GuildPersons.Add(new GuildPerson { GuildId = g.Id, PersonName = g.GuildMaster, Title = "会长", CreateTime = DateTime.Now });
                    }
                    Reply(c, ReplyCode.ReturnCreateNewGuildResult, ok);
                    break;
                }
                case OperationCode.ApplyJionAGuild:
                {
                    // refused for a guild member or a second application to the same guild
                    GuildApplication request = Arg<GuildApplication>();
                    bool ok = World.Guilds.Any(x => x.Id == request.GuildId) && MemberOf(request.PersonName) == null
                        && !World.GuildApplications.Any(x => x.GuildId == request.GuildId && x.PersonName == request.PersonName);
                    if (ok)
                    {
                        World.GuildApplications.Add(new GuildApplication
                        {
                            Id = World.GuildApplications.Select(x => x.Id).DefaultIfEmpty(0).Max() + 1, GuildId = request.GuildId,
                            PersonName = request.PersonName, State = 0, CreateTime = DateTime.Now
                        });
                    }
                    Reply(c, ReplyCode.OnGetApplyJoinAGuildResult, ok);
                    break;
                }
                case OperationCode.GuildApplyOperation:
                {
                    // only the guild's master decides; State 1 makes the applicant a member
                    GuildApplication request = Arg<GuildApplication>();
                    GuildApplication a = World.GuildApplications.Find(x => x.Id == request.Id);
                    Guild g = a == null ? null : World.Guilds.Find(x => x.Id == a.GuildId);
                    bool ok = g != null && g.GuildMaster == c.Name && (request.State != 1 || MemberOf(a.PersonName) == null);
                    if (ok)
                    {
                        a.State = request.State;
                        if (a.State == 1)
                        {
                            World.GuildPersons.Add(new GuildPerson { GuildId = g.Id, PersonName = a.PersonName, Title = "会员", CreateTime = DateTime.Now });
                            g.Num++;
                        }
                    }
                    Reply(c, ReplyCode.OnGetAllowGuildApplyResult, ok);
                    break;
                }
                case OperationCode.GuildPersonDelete:
                {
                    // a member leaves, or the master removes a member; the master cannot be removed
                    GuildPerson request = Arg<GuildPerson>();
                    GuildPerson p = World.GuildPersons.Find(x => x.GuildId == request.GuildId && x.PersonName == request.PersonName);
                    Guild g = p == null ? null : World.Guilds.Find(x => x.Id == p.GuildId);
                    bool ok = g != null && p.Title != "会长" && (c.Name == p.PersonName || c.Name == g.GuildMaster);
                    if (ok)
                    {
                        World.GuildPersons.Remove(p);
                        g.Num--;
                    }
                    Reply(c, ReplyCode.OnGetGuildPersonDeleteResult, ok);
                    break;
                }
                case OperationCode.GuildDotationByGold:
                case OperationCode.GuildDotationByDiamond:
                {
                    GuildPerson request = Arg<GuildPerson>();
                    GuildPerson p = MemberOf(request.PersonName);
                    HumData d = Hum(request.PersonName)?.Hum;
                    bool gold = op == OperationCode.GuildDotationByGold;
                    bool ok = p != null && d != null && request.SendRes > 0 && (gold ? d.nGold : d.nGameDiamond) >= request.SendRes;
                    if (ok)
                    {
                        if (gold)
                        {
                            d.nGold -= request.SendRes;
                        }
                        else
                        {
                            d.nGameDiamond -= request.SendRes;
                        }
                        p.SendRes += request.SendRes;
                        World.Guilds.Find(x => x.Id == p.GuildId).GuildRes += request.SendRes;
                    }
                    Reply(c, ReplyCode.OnGetGuildDonateResult, ok);
                    break;
                }
                case OperationCode.GetGuildList:
                    Arg<object>();
                    Reply(c, ReplyCode.OnGetGuildList, World.Guilds);
                    break;
                case OperationCode.GetGuildApplyList:
                {
                    // the applications to the guilds the named character leads
                    string name = Arg<string>();
                    Reply(c, ReplyCode.OnGetGuildApplyList, World.GuildApplications.Where(a => World.Guilds.Any(g => g.Id == a.GuildId && g.GuildMaster == name)).ToList());
                    break;
                }
                case OperationCode.GetGuildPersonList:
                {
                    int id = Arg<int>();
                    Reply(c, ReplyCode.OnGetGuildPersonListResult, World.GuildPersons.Where(x => x.GuildId == id).ToList());
                    break;
                }
                case OperationCode.GetGuildPersonListByPersonName:
                {
                    GuildPerson p = MemberOf(Arg<string>());
                    Reply(c, ReplyCode.OnGetGuildPersonListResult, World.GuildPersons.Where(x => p != null && x.GuildId == p.GuildId).ToList());
                    break;
                }
                case OperationCode.StartDraw:
                {
                    // the prizes come in turn and go to the bag
                    int idx = Arg<int>();
                    HumItems prize = Give(idx, World.DrawPrizes[World.Draws++ % World.DrawPrizes.Count]);
                    Reply(c, ReplyCode.OnGetDrawResult, "恭喜你抽中了【" + prize.Items.Name + "】！");
                    break;
                }
                case OperationCode.UpdateHumMagicTrainPoint:
                    foreach (var m in Arg<List<HumMagic>>() ?? new List<HumMagic>())
                    {
                        World.Skills.Where(x => x.HumIdx == m.HumIdx && x.MagicID == m.MagicID).ToList()
                            .ForEach(x => { x.Level = m.Level; x.TrainLevel = m.TrainLevel; x.TrainPoint = m.TrainPoint; });
                    }
                    break;
                case OperationCode.UseSCSkill:
                case OperationCode.UseMacSkill:
                case OperationCode.UseACSkill:
                {
                    // the buff runs 10 more minutes, as the client counts it
                    HumData d = Hum(Arg<HumMagicIndex>().HumIdx).Hum;
                    DateTime Longer(DateTime t) => (t > DateTime.Now ? t : DateTime.Now).AddMinutes(10);
                    if (op == OperationCode.UseSCSkill)
                    {
                        d.SCTime = Longer(d.SCTime);
                    }
                    else if (op == OperationCode.UseMacSkill)
                    {
                        d.MACTime = Longer(d.MACTime);
                    }
                    else
                    {
                        d.ACTime = Longer(d.ACTime);
                    }
                    break;
                }
                case OperationCode.SaveItemClearSettings:
                {
                    ItemClearSettings request = Arg<ItemClearSettings>();
                    Hum(request.sChrName).ClearSettings = request.Settings;
                    break;
                }
                case OperationCode.AutoFight:
                {
                    AutoFight request = Arg<AutoFight>();
                    Hum(request.sChrName).AutoFight = request;
                    break;
                }
                default:
                    Note(op + " (unknown request)");
                    break;
            }
        }
    }
}
