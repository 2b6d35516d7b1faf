/*
 * Drives the guild window through host commands against the in-process server. It checks the lists
 * the window fills, its status message and the server's world afterwards. Each test opens a fresh
 * Session. The master test runs as the default character, and the member test runs as a character
 * whom setup adds to a guild before login. Lists are read through Column one column at a time, so
 * an assertion on a column also checks the server's row order.
 */
using System.Collections.Generic;
using System.Linq;
using Components.Entities;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameTests
{
    /// <summary>The guild window: lists, applications, members and donations, with the server's refusals.</summary>
    public class GuildTests
    {
        /// <summary>One column of a guild list's rows, in order.</summary>
        static string[] Column(Session s, string list, string column)
        {
            // Rows are the list's child objects in sibling order. Each row must hold a child with
            // the column's name and a Text on it; otherwise FindChild yields null and the read
            // throws.
            var values = new List<string>();
            foreach (Transform row in s.Find(list).transform)
                values.Add(row.FindChild(column).GetComponent<Text>().text);
            return values.ToArray();
        }

        /// <summary>道尘 (level 35) leads 青龙会 and sees no apply button on it nor on 白虎堂 (level 40).</summary>
        [Fact]
        public void MasterListsApprovesRemovesAndDonates()
        {
            using (var s = new Session())
            {
                s.Run("click btnGuild");
                Assert.True(s.Active("PanelGuild"));
                s.Run("click btnGuildList");
                Assert.Equal(new[] { "青龙会", "白虎堂" }, Column(s, "PanelGuildItemList", "GuildName"));
                // A guild master gets no apply button on any guild row, his own guild's row
                // included.
                Assert.False(s.Active("PanelGuildItemList/#0/btnApply") || s.Active("PanelGuildItemList/#1/btnApply"));
                s.Run("click PanelGuildItemList/#1/btnShowGuildPersons");
                Assert.Equal(new[] { "老刀" }, Column(s, "PanelGuildPersonItemList", "PersonName"));

                s.Run("click btnGuildApplyList");
                Assert.Equal(new[] { "战神", "路人乙" }, Column(s, "PanelGuildApplyItemList", "PersonName"));
                // Approving the first applicant makes him a member, and the member list read below
                // shows him.
                s.Run("click PanelGuildApplyItemList/#0/btnApplyOperation");
                Assert.Equal("申请通过成功！", s.Text("lblGuildMessage"));
                Assert.Equal(new[] { "申请通过", "申请被拒绝" }, Column(s, "PanelGuildApplyItemList", "State"));

                s.Run("click btnGuildListByPersonName");
                Assert.Equal(new[] { "道尘", "小虾米", "战神" }, Column(s, "PanelGuildPersonItemList", "PersonName"));
                // The master's own row comes first and has no operation button, so he cannot
                // remove himself.
                Assert.False(s.Active("PanelGuildPersonItemList/#0/btnPersonOperation"));
                s.Run("click PanelGuildPersonItemList/#1/btnPersonOperation");
                Assert.Equal("成员删除成功！", s.Text("lblGuildMessage"));
                Assert.Equal(new[] { "道尘", "战神" }, Column(s, "PanelGuildPersonItemList", "PersonName"));

                s.Run("type txtGuildResNum 1000");
                s.Run("click btnDotationGuildByGold");
                Assert.Equal("捐赠成功！", s.Text("lblGuildMessage"));
                // The 1000 gold leaves the character (500000 becomes 499000) and shows in the
                // master's GuildRes entry and in the guild total, which reads 6000 afterwards.
                Assert.Equal(new[] { "4000", "0" }, Column(s, "PanelGuildPersonItemList", "GuildRes"));
                Assert.Equal(6000, s.Server.World.Guilds[0].GuildRes);
                Assert.Equal(499000, s.Server.World.Characters[0].Hum.nGold);
                s.Run("click btnCloseGuild");
                Assert.False(s.Active("PanelGuild"));
            }
        }

        /// <summary>A donation amount that is no number, or none, sends nothing.</summary>
        [Fact]
        public void MasterCannotFoundASecondGuildAndBadDonationsAreRefused()
        {
            using (var s = new Session())
            {
                s.Run("click btnGuild");
                s.Run("type txtGuildName 新帮会");
                s.Run("click btnCreateGuild");
                // The character already leads a guild, so founding another is refused.
                Assert.Equal("创建公会失败！", s.Text("lblGuildMessage"));
                s.Run("type txtGuildResNum 1000");
                s.Run("click btnDotationGuildByDiamond");
                // The character has 200 diamonds and offers 1000. The request reaches the server
                // and is refused.
                Assert.Equal("捐赠失败！", s.Text("lblGuildMessage"));
                // A non-numeric amount is dropped on the client, so no gold request is logged. The
                // empty amount below also adds no diamond request.
                s.Run("type txtGuildResNum 十");
                s.Run("click btnDotationGuildByGold");
                s.Run("type txtGuildResNum");
                s.Run("click btnDotationGuildByDiamond");
                Assert.Empty(s.Received("GuildDotationByGold"));
                Assert.Single(s.Received("GuildDotationByDiamond"));
                Assert.Equal(200, s.Server.World.Characters[0].Hum.nGameDiamond);
            }
        }

        /// <summary>战神 starts a member of 白虎堂; 青龙会 already holds an application of his.</summary>
        [Fact]
        public void MemberLeavesThenAppliesOnceAndFoundsAGuild()
        {
            using (var s = new Session("战神", setup: world =>
            {
                // Adds him to guild 2 and raises that guild's member count to match, so its member
                // list shows the old member and him.
                world.GuildPersons.Add(new GuildPerson { GuildId = 2, PersonName = "战神", Title = "会员" });
                world.Guilds[1].Num = 2;
            }))
            {
                s.Run("click btnGuild");
                s.Run("type txtGuildName 战神殿");
                s.Run("click btnCreateGuild");
                // He is already a member, so founding a guild is refused while he stays in one.
                Assert.Equal("创建公会失败！", s.Text("lblGuildMessage"));
                s.Run("click btnGuildListByPersonName");
                Assert.Equal(new[] { "老刀", "战神" }, Column(s, "PanelGuildPersonItemList", "PersonName"));
                Assert.False(s.Active("PanelGuildPersonItemList/#0/btnPersonOperation"));
                // On his own row the operation button offers to leave the guild instead of
                // removing a member.
                Assert.Equal("退会", s.Text("PanelGuildPersonItemList/#1/btnPersonOperation/Text"));
                s.Run("click PanelGuildPersonItemList/#1/btnPersonOperation");
                Assert.Equal("成员删除成功！", s.Text("lblGuildMessage"));
                // After he leaves, the list comes back empty because he belongs to no guild.
                Assert.Empty(Column(s, "PanelGuildPersonItemList", "PersonName"));

                s.Run("click btnGuildList");
                s.Run("click PanelGuildItemList/#1/btnApply");
                Assert.Equal("申请加入公会成功！", s.Text("lblGuildMessage"));
                // Guild #0 already holds an application from him, so a second one fails. The
                // message is only required to start with the failure text.
                s.Run("click PanelGuildItemList/#0/btnApply");
                Assert.StartsWith("申请加入公会失败！", s.Text("lblGuildMessage"));
                // txtGuildName still holds the name typed at the start, and the new guild takes
                // that name.
                s.Run("click btnCreateGuild");
                Assert.Equal("创建公会成功！", s.Text("lblGuildMessage"));
                Assert.Equal("战神", s.Server.World.Guilds.Single(g => g.GuildName == "战神殿").GuildMaster);
            }
        }
    }
}
