/*
 * Drives the user-side data-access classes end to end against a real database: activity feed,
 * messages between users and admins, accounts, the sign-in check and personal web links. Each test
 * builds fresh users, projects and rows through the Data helpers. It then walks one class through
 * Add, Exists, GetMaxId, GetModel, Update, the list queries and Delete. The private Message helper
 * offsets each message's creation time by a given number of minutes, giving the time-ordered
 * queries a known order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using QuasaLia.WAModel.ViewModels;
using Xunit;

namespace QuasaLia.TELLALOR.Tests
{
    /// <summary>
    /// Shares the "database" collection with RuleTests, so these never overlap the test that swaps
    /// the connection string, and GetMaxId sees no foreign inserts.
    /// </summary>
    [Collection("database")]
    public class UserJobTests
    {
        /// <summary>
        /// xUnit builds a new instance per test, so these data-access objects are never shared
        /// between tests.
        /// </summary>
        private readonly Users.Message messageDAL = new Users.Message();
        private readonly Users.User userDAL = new Users.User();

        /// <summary>
        /// minutes shifts CreatedTime from Data.Now, e.g. 0 for a question and 1 for its reply, so
        /// the reply sorts as newer; the title pairs category with that offset, and the new
        /// MessageID is returned.
        /// </summary>
        private int Message(int from, int to, string category, int projectId, int proposalId, string status, int minutes)
        {
            return messageDAL.Add(new WAModel.Users.Message
            {
                From = from, To = to, Title = category + " " + minutes, Content = "text", Status = status, CreatedTime = Data.Now.AddMinutes(minutes),
                CreatedBy = "", MsgCategory = category, ProjectId = projectId, ProposalId = proposalId
            });
        }

        [Fact]
        public void J29_ActivityFeed()
        {
            Users.Active activeDAL = new Users.Active();
            WAModel.Users.User user = Data.NewUser("j29");
            WAModel.Projects.Project project = Data.NewProject(user.UserID, "J29 project");
            // Two events, type 1 now and type 2 an hour later, give the feed a known newest-first
            // order.
            WAModel.Users.Active active = new WAModel.Users.Active { ProjectId = project.ProjectID, UserId = user.UserID, ActiveTypeId = 1, UpdateId = 0, CommentId = 0, OccurDate = Data.Now };
            int first = activeDAL.Add(active);
            // The same model object is added again; Add must insert a second row rather than
            // update the first.
            active.ActiveTypeId = 2;
            active.OccurDate = Data.Now.AddHours(1);
            int second = activeDAL.Add(active);

            // IDs are consecutive, and GetMaxId answers one past the highest existing ID.
            Assert.Equal(first + 1, second);
            Assert.True(activeDAL.Exists(first));
            Assert.Equal(second + 1, activeDAL.GetMaxId());
            WAModel.Users.Active model = activeDAL.GetModel(first);
            Assert.Equal(project.ProjectID, model.ProjectId);
            model.CommentId = 29;
            activeDAL.Update(model);
            Assert.Equal(29, activeDAL.GetModel(first).CommentId);
            // where is a raw SQL condition handed to GetList.
            string where = "UserId=" + user.UserID;
            Assert.Equal(2, activeDAL.GetList(where).Tables[0].Rows.Count);
            // Top 1 by OccurDate desc keeps only the later event, type 2; Data.Column yields
            // strings, hence "2".
            Assert.Equal(new[] { "2" }, Data.Column(activeDAL.GetList(1, where, "OccurDate desc").Tables[0], "ActiveTypeId"));

            // View models come newest first (2, then 1) and carry the joined project and the
            // actor's nickname.
            List<ActiveViewModel> views = activeDAL.GetViewModelListByUserId(10, user.UserID);
            Assert.Equal(new[] { 2, 1 }, views.Select(v => v.ActiveTypeId));
            Assert.Equal("J29 project", views[0].ProjectModel.ProjectName);
            Assert.Equal(user.NickName, views[0].ActNickName);
            // GetUserActive honours top 1, while GetUserActiveDetail with top 5 returns both
            // events, each joined to its project name.
            Assert.Equal(1, activeDAL.GetUserActive(1, user.UserID).Tables[0].Rows.Count);
            Assert.Equal(new[] { "J29 project", "J29 project" }, Data.Column(activeDAL.GetUserActiveDetail(5, user.UserID).Tables[0], "ProjectName"));
            // A null user ID yields empty results, not an exception and not every user's activity.
            Assert.Empty(activeDAL.GetViewModelListByUserId(10, null));
            Assert.Empty(activeDAL.GetUserActive(1, null).Tables[0].Rows);
            Assert.Empty(activeDAL.GetUserActiveDetail(5, null).Tables[0].Rows);
            // The top lists honour both the count and the where condition; the detail variant adds
            // the nickname.
            Assert.Equal(1, activeDAL.GetTopList(1, where).Tables[0].Rows.Count);
            Assert.Equal(new[] { user.NickName, user.NickName }, Data.Column(activeDAL.GetTopDetailList(5, where).Tables[0], "NickName"));

            activeDAL.Delete(first);
            Assert.False(activeDAL.Exists(first));
        }

        [Fact]
        public void J30_MessagesBetweenUsers()
        {
            WAModel.Users.User owner = Data.NewUser("j30");
            WAModel.Users.User backer = Data.NewUser("j30b");
            WAModel.Projects.Project project = Data.NewProject(owner.UserID, "J30 project");
            // The backer writes at minute 0 and the owner replies at minute 1, both FrontToFront
            // on the project with no proposal.
            int question = Message(backer.UserID, owner.UserID, "FrontToFront", project.ProjectID, 0, "UNREAD", 0);
            int answer = Message(owner.UserID, backer.UserID, "FrontToFront", project.ProjectID, 0, "UNREAD", 1);

            Assert.True(messageDAL.Exists(question));
            Assert.Equal(answer + 1, messageDAL.GetMaxId());
            WAModel.Users.Message model = messageDAL.GetModel(answer);
            Assert.Equal(owner.UserID, model.From);
            Assert.Equal("FrontToFront", model.MsgCategory);
            // Marking the reply READ leaves only the question unread, which drives the unread
            // counts at the end.
            model.Status = "READ";
            messageDAL.Update(model);
            Assert.Equal("READ", messageDAL.GetModel(answer).Status);
            string where = "ProjectId=" + project.ProjectID;
            Assert.Equal(2, messageDAL.GetList(where).Tables[0].Rows.Count);
            // Top 1 by MessageID desc returns the reply, compared as a string because Data.Column
            // yields strings.
            Assert.Equal(new[] { answer.ToString() }, Data.Column(messageDAL.GetList(1, where, "MessageID desc").Tables[0], "MessageID"));

            // Both directions of the conversation collapse into one thread row: MsgCount 2, and
            // ToUser names the owner as the other party.
            DataRow thread = messageDAL.GetFrontMyMessageList(backer.UserID).Rows.Cast<DataRow>().Single();
            Assert.Equal(2, Convert.ToInt32(thread["MsgCount"]));
            Assert.Equal("J30 project", thread["ProjectName"]);
            Assert.Equal(owner.UserID, Convert.ToInt32(thread["ToUser"]));
            // Messages come newest first, so the owner's reply precedes the backer's question.
            Assert.Equal(new[] { owner.NickName, backer.NickName }, Data.Column(messageDAL.GetFrontMyMessage(backer.UserID, project.ProjectID), "FromUserName"));
            Assert.Equal(owner.UserID, messageDAL.GetMyTargetUserForFrontToFront(backer.UserID, project.ProjectID));
            // A user with no messages on the project gets 0 rather than null or an exception.
            Assert.Equal(0, messageDAL.GetMyTargetUserForFrontToFront(Data.NewUser("j30c").UserID, project.ProjectID));
            // The owner still has the UNREAD question; the backer's only incoming message, the
            // reply, is READ, so 0.
            Assert.Equal(1, messageDAL.GetUnreadMessageCount(owner.UserID));
            Assert.Equal(0, messageDAL.GetUnreadMessageCount(backer.UserID));

            messageDAL.Delete(question);
            Assert.False(messageDAL.Exists(question));
        }

        [Fact]
        public void J31_MessagesWithAdmins()
        {
            WAModel.Users.User user = Data.NewUser("j31");
            WAModel.Projects.Project project = Data.NewProject(user.UserID, "J31 project");
            WAModel.Projects.Project second = Data.NewProject(user.UserID, "J31 second");
            string login = Data.Unique("j31admin");
            // The admin row is inserted directly, and its ID then serves as From or To on the
            // messages.
            Data.Sql("insert into T_Administrators(LoginName) values (@n)", "@n", login);
            int admin = Convert.ToInt32(Data.Scalar("select ID from T_Administrators where LoginName=@n", "@n", login));
            int proposal = new Projects.ProjectProposal().Add(new WAModel.Projects.ProjectProposal
            {
                Description = "J31", UserID = user.UserID, CreatedTime = Data.Now, CatetoryID = 1, CategoryDesc = "", Goal = "", RewardInfo = "", RelatedInformation = "", Status = "NEW"
            });
            // Two exchanges follow, one on the project (ProposalId 0) and one on the proposal
            // (ProjectId 0), plus an older READ message at minute -1 on a second project.
            Message(user.UserID, admin, "FrontToBack", project.ProjectID, 0, "UNREAD", 0);
            int projectReply = Message(admin, user.UserID, "BackToFront", project.ProjectID, 0, "UNREAD", 1);
            Message(user.UserID, admin, "FrontToBack", 0, proposal, "UNREAD", 2);
            int proposalReply = Message(admin, user.UserID, "BackToFront", 0, proposal, "UNREAD", 3);
            Message(user.UserID, admin, "FrontToBack", second.ProjectID, 0, "READ", -1);

            // The row for this proposal counts both its messages.
            DataRow front = messageDAL.GetFrontProposalMessageList(user.UserID).Rows.Cast<DataRow>().Single(r => Convert.ToInt32(r["ProposalId"]) == proposal);
            Assert.Equal(2, Convert.ToInt32(front["MsgCount"]));
            // The project list has one row per message here: two for the first project and one for
            // the second.
            Assert.Equal(new[] { project.ProjectID.ToString(), project.ProjectID.ToString(), second.ProjectID.ToString() }, Data.Column(messageDAL.GetFrontProjectMessageList(user.UserID), "ProjectID"));
            // Admin messages are named by the administrator's LoginName, users by NickName; newest
            // first puts the admin reply ahead.
            Assert.Equal(new[] { login, user.NickName }, Data.Column(messageDAL.GetFrontProposalMessage(user.UserID, proposal), "FromUserName"));
            Assert.Equal(new[] { login, user.NickName }, Data.Column(messageDAL.GetFrontProjectMessage(user.UserID, project.ProjectID), "FromUserName"));
            // The back-office view also exposes ToUserName, which mirrors FromUserName for each
            // message.
            DataTable backProposal = messageDAL.GetBackProposalMessage(admin, proposal, user.UserID);
            Assert.Equal(new[] { login, user.NickName }, Data.Column(backProposal, "FromUserName"));
            Assert.Equal(new[] { user.NickName, login }, Data.Column(backProposal, "ToUserName"));
            Assert.Equal(2, messageDAL.GetBackProjectMessage(admin, project.ProjectID, user.UserID).Rows.Count);
            // The last message on each thread is the admin reply, the newest one.
            Assert.Equal(projectReply, messageDAL.GetLastFrontUserProjectMessage(project.ProjectID, user.UserID).MessageID);
            Assert.Equal(proposalReply, messageDAL.GetLastFrontUserProposalMessage(user.UserID, proposal).MessageID);
            Assert.Equal(2, Data.Column(messageDAL.GetBackProposalMessageList(user.UserID), "ProposalId").Count(p => p == proposal.ToString()));
            Assert.Equal(new[] { project.ProjectID.ToString(), project.ProjectID.ToString(), second.ProjectID.ToString() }, Data.Column(messageDAL.GetBackProjectMessageList(admin), "ProjectID"));
            // Only the two UNREAD admin replies addressed to the user count; the user's own
            // messages do not.
            Assert.Equal(2, messageDAL.GetUnreadMessageCount(user.UserID));
        }

        [Fact]
        public void J32_UserAccounts()
        {
            // 10m is the starting balance, checked after reading the row back.
            WAModel.Users.User added = Data.NewUser("j32", 10m);
            int id = added.UserID;

            Assert.True(userDAL.Exists(id));
            Assert.Equal(id + 1, userDAL.GetMaxId());
            WAModel.Users.User user = userDAL.GetModel(id);
            Assert.Equal(added.Email, user.Email);
            Assert.Equal(10m, user.Balance);
            // A new account starts with HomepageAddressEdited false.
            Assert.False(user.HomepageAddressEdited);
            Assert.Equal(id, userDAL.GetUserByEmail(added.Email).UserID);
            Assert.Equal(added.NickName, userDAL.GetUserInfoByAddress(added.HomepageAddress).NickName);
            // An unknown address containing a quote still yields null rather than an error.
            Assert.Null(userDAL.GetUserInfoByAddress("no one's"));

            // Appending a non-ASCII name checks that Unicode text survives the update.
            user.NickName += " Élodie";
            user.Status = "ACTIVE";
            user.Authenticated = true;
            user.HomepageAddressEdited = true;
            userDAL.Update(user);
            WAModel.Users.User updated = userDAL.GetModel(id);
            Assert.True(updated.Authenticated);
            Assert.True(updated.HomepageAddressEdited);
            Assert.Equal("ACTIVE", updated.Status);
            Assert.Equal(new[] { user.NickName }, Data.Column(userDAL.GetList("UserID=" + id).Tables[0], "NickName"));
            Assert.Equal(new[] { user.Email }, Data.Column(userDAL.GetList(1, "UserID>=" + id, "UserID").Tables[0], "Email"));
            // The lowercased new name matches, so the check ignores case; the old name no longer
            // exists after the rename.
            Assert.True(userDAL.NickNameExist(user.NickName.ToLowerInvariant()));
            Assert.False(userDAL.NickNameExist(added.NickName));
            Assert.True(userDAL.EmailExist(added.Email));
            // Unlike GetUserInfoByAddress, an unknown address here yields "" rather than null.
            Assert.Equal(user.NickName, userDAL.GetUserNameByHomepageAddress(added.HomepageAddress));
            Assert.Equal("", userDAL.GetUserNameByHomepageAddress("nowhere"));
            // DeletePhoto leaves Photo as an empty string, not null.
            userDAL.DeletePhoto(id);
            Assert.Equal("", userDAL.GetModel(id).Photo);

            userDAL.Delete(id);
            Assert.False(userDAL.Exists(id));
        }

        [Fact]
        public void J33_SignInCheck()
        {
            WAModel.Users.User user = Data.NewUser("j33");

            // Result codes: 1 for an unknown email, 2 for a wrong password (password case
            // matters), 3 for a match; the email match ignores case.
            Assert.Equal(1, userDAL.ValidUser("missing-" + user.Email, user.Password));
            Assert.Equal(2, userDAL.ValidUser(user.Email, user.Password.ToUpperInvariant()));
            Assert.Equal(3, userDAL.ValidUser(user.Email, user.Password));
            Assert.Equal(3, userDAL.ValidUser(user.Email.ToUpperInvariant(), user.Password));
        }

        [Fact]
        public void J34_OtherPartyOfProjectConversation()
        {
            WAModel.Users.User owner = Data.NewUser("j34");
            WAModel.Users.User backer = Data.NewUser("j34b");
            WAModel.Projects.Project project = Data.NewProject(owner.UserID, "J34 project");
            Message(backer.UserID, owner.UserID, "FrontToFront", project.ProjectID, 0, "UNREAD", 0);

            // Either party of the conversation resolves to the other; a project ID with no
            // messages yields null.
            Assert.Equal(owner.Email, userDAL.GetTargetMessageUser(backer.UserID, project.ProjectID).Email);
            Assert.Equal(backer.Email, userDAL.GetTargetMessageUser(owner.UserID, project.ProjectID).Email);
            Assert.Null(userDAL.GetTargetMessageUser(owner.UserID, project.ProjectID + 1000));
        }

        [Fact]
        public void J35_UserWebLinks()
        {
            Users.UserWebURL urlDAL = new Users.UserWebURL();
            WAModel.Users.User user = Data.NewUser("j35");
            urlDAL.Add(new WAModel.Users.UserWebURL { UserID = user.UserID, Name = "Blog", URL = "http://blog.example" });
            urlDAL.Add(new WAModel.Users.UserWebURL { UserID = user.UserID, Name = "Weibo", URL = "http://weibo.example" });
            string where = "UserID=" + user.UserID;
            // The IDs come back in list order, so ids[0] is the Blog link and ids[1] the Weibo
            // link.
            List<int> ids = Data.Column(urlDAL.GetList(where).Tables[0], "UrlId").Select(int.Parse).ToList();

            // Update by UrlId replaces name and URL together.
            urlDAL.Update(new WAModel.Users.UserWebURL { UrlId = ids[0], UserID = user.UserID, Name = "Site", URL = "http://site.example" });
            Assert.Equal(new[] { "Site", "Weibo" }, Data.Column(urlDAL.GetList(where).Tables[0], "Name"));
            WAModel.Users.UserWebURL link = urlDAL.GetModel(ids[0]);
            Assert.Equal("http://site.example", link.URL);
            link.Name = "Home";
            urlDAL.Update(link);
            urlDAL.Delete(ids[1]);
            // After the rename and the delete, only "Home" remains in the top-5 list ordered by
            // name.
            Assert.Equal(new[] { "Home" }, Data.Column(urlDAL.GetList(5, where, "Name").Tables[0], "Name"));
        }
    }
}
