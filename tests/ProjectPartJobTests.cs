using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using QuasaLia.WAModel.ViewModels;
using Xunit;

namespace QuasaLia.TELLALOR.Tests
{
    [Collection("database")]
    public class ProjectPartJobTests
    {
        [Fact]
        public void J19_CreationCodes()
        {
            Projects.ProjectCreationCode codeDAL = new Projects.ProjectCreationCode();
            string code = Data.Unique("J19");
            // Creation codes are keyed by the CreateCode string itself, not by a numeric id.
            codeDAL.Add(new WAModel.Projects.ProjectCreationCode { CreateCode = code, UserID = 1901, IsUsed = false, ExpiredDate = Data.Now.AddDays(7), ProposalID = 3, Editor = "admin" });

            Assert.True(codeDAL.Exists(code));
            WAModel.Projects.ProjectCreationCode model = codeDAL.GetModel(code);
            Assert.False(model.IsUsed);
            Assert.Equal(Data.Now.AddDays(7), model.ExpiredDate);
            model.IsUsed = true;
            // IsUsed is flipped on the loaded model, and Update must write it back by code.
            codeDAL.Update(model);
            Assert.True(codeDAL.GetModel(code).IsUsed);
            Assert.Equal(new[] { "3" }, Data.Column(codeDAL.GetList("CreateCode='" + code + "'").Tables[0], "ProposalID"));
            // GetList(top, where, order) with top 1 returns this user's only code.
            Assert.Equal(new[] { code }, Data.Column(codeDAL.GetList(1, "UserID=1901", "CreateCode").Tables[0], "CreateCode"));

            codeDAL.Delete(code);
            Assert.False(codeDAL.Exists(code));
        }

        [Fact]
        public void J20_ProjectFaq()
        {
            Projects.ProjectFAQ faqDAL = new Projects.ProjectFAQ();
            // FAQ rows have a composite key of sequence and project; GetModel and Delete take the
            // sequence first.
            faqDAL.Add(new WAModel.Projects.ProjectFAQ { ProjectID = 2001, Sequnce = 1, QuestionTitle = "When?", Answer = "May" });
            faqDAL.Add(new WAModel.Projects.ProjectFAQ { ProjectID = 2001, Sequnce = 2, QuestionTitle = "Where?", Answer = "Here" });

            Assert.Equal(2, faqDAL.GetList("ProjectID=2001").Tables[0].Rows.Count);
            DataRow last = faqDAL.GetList(1, "ProjectID=2001", "Sequnce desc").Tables[0].Rows[0];
            Assert.Equal("Where?", last["QuestionTitle"]);
            // LastUpdate comes back as a DateTime even though the model never sets it.
            Assert.IsType<DateTime>(last["LastUpdate"]);
            WAModel.Projects.ProjectFAQ faq = faqDAL.GetModel(2, 2001);
            Assert.Equal("Here", faq.Answer);
            faq.Answer = "There";
            faqDAL.Update(faq);
            Assert.Equal(("May", "There"), (faqDAL.GetModel(1, 2001).Answer, faqDAL.GetModel(2, 2001).Answer));
            // A raw insert with a NULL LastUpdate checks that GetModel still reads such a row.
            Data.Sql("insert into T_ProjectFAQ(ProjectID,Sequnce,QuestionTitle,Answer,LastUpdate) values (2001,3,'Who?','Us',null)");
            Assert.Equal("Us", faqDAL.GetModel(3, 2001).Answer);
            // Removed at once so the final list sees only the two DAL-added rows.
            faqDAL.Delete(3, 2001);

            faqDAL.Delete(1, 2001);
            Assert.Equal(new[] { "Where?" }, Data.Column(faqDAL.GetList("ProjectID=2001").Tables[0], "QuestionTitle"));
        }

        [Fact]
        public void J21_ProjectChangeNotices()
        {
            Projects.ProjectNoticeSubscribe noticeDAL = new Projects.ProjectNoticeSubscribe();
            WAModel.Users.User user = Data.NewUser("j21");
            string where = "UserID=" + user.UserID;
            noticeDAL.Add(new WAModel.Projects.ProjectNoticeSubscribe { ProjectID = 2101, UserID = user.UserID, CreatedTime = Data.Now });
            Assert.Equal(new[] { "2101" }, Data.Column(noticeDAL.GetList(where).Tables[0], "ProjectID"));

            // Replaces the user's whole set: 2101 goes, and 2102 and 2103 are added.
            noticeDAL.UpdateProjectNoticeSubscribe(new[] { "2102", "2103" }, user.UserID);
            // A top of 0 returns every matching row rather than none.
            Assert.Equal(new[] { "2102", "2103" }, Data.Column(noticeDAL.GetList(0, where, "ProjectID").Tables[0], "ProjectID"));
            DataRow subscriber = noticeDAL.GetSubscribeUsers(2102).Rows.Cast<DataRow>().Single();
            Assert.Equal(user.Email, subscriber["Email"]);
            Assert.Equal(user.NickName, subscriber["NickName"]);
            // Update matches on ProjectID and UserID, so only 2103's CreatedTime changes.
            noticeDAL.Update(new WAModel.Projects.ProjectNoticeSubscribe { ProjectID = 2103, UserID = user.UserID, CreatedTime = Data.Now.AddDays(-1) });
            Assert.Equal(Data.Now.AddDays(-1), noticeDAL.GetModel(2103, user.UserID).CreatedTime);
            Assert.NotEqual(Data.Now.AddDays(-1), noticeDAL.GetModel(2102, user.UserID).CreatedTime);
            // A missing key yields null rather than an exception.
            Assert.Null(noticeDAL.GetModel(2101, user.UserID));

            noticeDAL.Delete(2102, user.UserID);
            Assert.Equal(new[] { "2103" }, Data.Column(noticeDAL.GetList(5, where, "ProjectID").Tables[0], "ProjectID"));
            // Removes every remaining subscription of this user.
            noticeDAL.DeleteAllNoticeSubscribe(user.UserID);
            Assert.Empty(noticeDAL.GetList(where).Tables[0].Rows);
        }

        [Fact]
        public void J22_Proposals()
        {
            Projects.ProjectProposal proposalDAL = new Projects.ProjectProposal();
            WAModel.Projects.ProjectProposal proposal = new WAModel.Projects.ProjectProposal
            {
                Description = "A mural", UserID = 2201, CreatedTime = Data.Now, CatetoryID = 4, CategoryDesc = "Art",
                Goal = "3000", RewardInfo = "Prints", RelatedInformation = "", Status = "NEW"
            };
            // Add returns the new identity, which the later asserts build on.
            int id = proposalDAL.Add(proposal);

            Assert.True(proposalDAL.Exists(id));
            Assert.Equal(id + 1, proposalDAL.GetMaxId());
            WAModel.Projects.ProjectProposal saved = proposalDAL.GetModel(id);
            Assert.Equal("A mural", saved.Description);
            Assert.Equal(4, saved.CatetoryID);
            saved.Status = "APPROVED";
            proposalDAL.Update(saved);
            Assert.Equal("APPROVED", proposalDAL.GetModel(id).Status);
            Assert.Equal(new[] { "3000" }, Data.Column(proposalDAL.GetList("ProposalID=" + id).Tables[0], "Goal"));
            // Adding the same model again inserts a second row, which gets id + 1.
            proposalDAL.Add(proposal);
            Assert.Equal(new[] { (id + 1).ToString() }, Data.Column(proposalDAL.GetList(1, "UserID=2201", "ProposalID desc").Tables[0], "ProposalID"));
            // The saved row keeps its updated status, while the second row has the original "NEW".
            Assert.Equal(new[] { "APPROVED", "NEW" }, proposalDAL.GetModelList("UserID=2201").Select(p => p.Status));

            proposalDAL.Delete(id);
            Assert.False(proposalDAL.Exists(id));
        }

        [Fact]
        public void J23_AdminProposalQueue()
        {
            Projects.ProjectProposal proposalDAL = new Projects.ProjectProposal();
            WAModel.Users.User user = Data.NewUser("j23");
            string admin = Data.Unique("j23admin");
            Data.Sql("insert into T_Administrators(LoginName) values (@n)", "@n", admin);
            int adminId = Convert.ToInt32(Data.Scalar("select ID from T_Administrators where LoginName=@n", "@n", admin));
            // The admin is authorized for category 2305 only.
            Data.Sql("insert into T_DataAuthorization(UserID,ObjectID,ObjectType) values (@u,@o,'Category')", "@u", adminId, "@o", 2305);
            foreach (int category in new[] { 2305, 2306 })
            {
                proposalDAL.Add(new WAModel.Projects.ProjectProposal
                {
                    Description = "cat " + category, UserID = user.UserID, CreatedTime = Data.Now, CatetoryID = category,
                    CategoryDesc = "", Goal = "1", RewardInfo = "", RelatedInformation = "", Status = "J23WAIT"
                });
            }

            // Only proposals in categories granted to the given admin login are returned, so the
            // 2306 proposal is filtered out.
            DataTable queue = proposalDAL.GetProposalListByStatus("J23WAIT", admin);

            DataRow row = queue.Rows.Cast<DataRow>().Single();
            Assert.Equal("cat 2305", row["Description"]);
            Assert.Equal(user.NickName, row["NickName"]);
            // An unknown login has no grants and gets no rows.
            Assert.Empty(proposalDAL.GetProposalListByStatus("J23WAIT", "nobody").Rows);
        }

        [Fact]
        public void J24_Surveys()
        {
            Projects.ProjectSurvey surveyDAL = new Projects.ProjectSurvey();
            surveyDAL.Add(new WAModel.Projects.ProjectSurvey { ProjectID = 2401, StartDate = Data.Now, Deadline = Data.Now.AddDays(14) });

            // This DAL names its check Exist and keys surveys by ProjectID.
            Assert.True(surveyDAL.Exist(2401));
            Assert.False(surveyDAL.Exist(2402));
            WAModel.Projects.ProjectSurvey survey = surveyDAL.GetModel(2401);
            Assert.Equal(Data.Now, survey.StartDate);
            Assert.Equal(Data.Now.AddDays(14), survey.Deadline);
        }

        [Fact]
        public void J25_SurveyReports()
        {
            Projects.ProjectSurveyReport reportDAL = new Projects.ProjectSurveyReport();
            reportDAL.Add(new WAModel.Projects.ProjectSurveyReport { ProjectID = 2501, RewardID = 7, ReportContent = "Size?", Amount = 25.5m });

            DataTable reports = reportDAL.GetList("ProjectID=2501", "ReportID");
            int id = Convert.ToInt32(reports.Rows.Cast<DataRow>().Single()["ReportID"]);
            WAModel.Projects.ProjectSurveyReport report = reportDAL.GetModel(id);
            Assert.Equal(25.5m, report.Amount);
            Assert.Equal("Size?", report.ReportContent);
            // Exist is keyed by project and reward, not by ReportID.
            Assert.True(reportDAL.Exist(2501, 7));
            Assert.False(reportDAL.Exist(2501, 8));

            reportDAL.Delete(id);
            Assert.False(reportDAL.Exist(2501, 7));
        }

        [Fact]
        public void J26_ProjectUpdates()
        {
            Projects.ProjectUpdate updateDAL = new Projects.ProjectUpdate();
            WAModel.Users.User owner = Data.NewUser("j26");
            WAModel.Projects.Project project = Data.NewProject(owner.UserID, "J26 project");
            // Counted before the adds because the count spans the whole database.
            int updatedBefore = int.Parse(updateDAL.GetUpdatedProjectCount());
            int first = updateDAL.Add(new WAModel.Projects.ProjectUpdate { ProjectID = project.ProjectID, UpdateTitle = "Week 1", UpdateContent = "Started", UpdateTime = Data.Now, OnlyBacker = true, Sequnce = 1 });
            int second = updateDAL.Add(new WAModel.Projects.ProjectUpdate { ProjectID = project.ProjectID, UpdateTitle = "Week 2", UpdateContent = "Going", UpdateTime = Data.Now.AddDays(1), OnlyBacker = false, Sequnce = 2 });
            Projects.UpdateComments commentDAL = new Projects.UpdateComments();
            for (int i = 0; i < 2; i++)
            {
                commentDAL.Add(new WAModel.Projects.UpdateComments { UpdateID = first, UserID = owner.UserID, UserNickName = "n", IsProjectOwner = true, CommentContent = "c" + i, CreatedTime = Data.Now });
            }

            // Assumes consecutive identity values for the two updates.
            Assert.Equal(second, first + 1);
            Assert.True(updateDAL.Exists(first));
            Assert.Equal(second + 1, updateDAL.GetMaxId());
            WAModel.Projects.ProjectUpdate model = updateDAL.GetModel(first);
            Assert.True(model.OnlyBacker);
            Assert.Equal(project.ProjectID, model.ProjectID);
            model.UpdateTitle = "Week one";
            updateDAL.Update(model);
            Assert.Equal("Week one", updateDAL.GetModel(first).UpdateTitle);
            string where = "ProjectID=" + project.ProjectID;
            Assert.Equal(2, updateDAL.GetList(where).Tables[0].Rows.Count);
            // Week 2 is a day later, so it heads the UpdateTime desc list.
            Assert.Equal(new[] { "Week 2" }, Data.Column(updateDAL.GetList(1, where, "UpdateTime desc").Tables[0], "UpdateTitle"));
            Assert.Equal(new[] { 2, 1 }, updateDAL.GetModelList(where, "Sequnce desc").Select(u => u.Sequnce));
            // The update list query uses the alias u, so the where fragment is prefixed.
            Dictionary<string, int> comments = updateDAL.GetUpdateList("u." + where).Rows.Cast<DataRow>()
                .ToDictionary(r => r["UpdateTitle"].ToString(), r => Convert.ToInt32(r["CommentsCount"]));
            Assert.Equal(2, comments["Week one"]);
            // An update with no comments still appears, with a count of 0.
            Assert.Equal(0, comments["Week 2"]);
            // Two updates on one project raise the count by only 1, so the count is of distinct
            // projects.
            Assert.Equal(updatedBefore + 1, int.Parse(updateDAL.GetUpdatedProjectCount()));
            Assert.Equal(2, updateDAL.GetMaxSequnce(project.ProjectID));
            // A project with no updates gives 0.
            Assert.Equal(0, updateDAL.GetMaxSequnce(-1));

            updateDAL.Delete(second);
            Assert.False(updateDAL.Exists(second));
        }

        [Fact]
        public void J27_UpdateViews()
        {
            Projects.ProjectUpdate updateDAL = new Projects.ProjectUpdate();
            Data.City(9401, "Lhasa");
            WAModel.Users.User owner = Data.NewUser("j27");
            WAModel.Projects.Project project = Data.NewProject(owner.UserID, "J27 project", cityCode: "9401");
            int[] ids = new int[3];
            for (int i = 0; i < 3; i++)
            {
                // Times 50 years ahead make these the newest updates in the database whatever
                // other tests added, so global orderings start with them.
                ids[i] = updateDAL.Add(new WAModel.Projects.ProjectUpdate { ProjectID = project.ProjectID, UpdateTitle = "J27 update " + i, UpdateContent = "text " + i, UpdateTime = Data.Now.AddYears(50).AddDays(i), OnlyBacker = false, Sequnce = i + 1 });
            }
            new Projects.UpdateComments().Add(new WAModel.Projects.UpdateComments { UpdateID = ids[2], UserID = owner.UserID, UserNickName = "n", IsProjectOwner = true, CommentContent = "first", CreatedTime = Data.Now });

            UpdateViewModel last = updateDAL.GetLastProjectUpdate(1).Single();
            Assert.Equal("J27 update 2", last.UpdateTitle);
            Assert.Equal("Lhasa", last.Location);
            // Sequence on the view model lists the updates in descending order.
            Assert.Equal(new[] { 3, 2, 1 }, updateDAL.GetUpdateListByProjectID(project.ProjectID).Select(u => u.Sequence));

            UpdateViewModel view = updateDAL.GetUpdateView(ids[2]);
            Assert.Equal(owner.NickName, view.UpdateUserName);
            Assert.Equal("Lhasa", view.Location);
            // The single-update view has ShowContentBrief false, while GetUpdateInfoById below
            // gives true.
            Assert.False(view.ShowContentBrief);
            Assert.Equal(new[] { "first" }, Data.Column(view.Comments, "CommentContent"));

            // Rows 2 to 3 of the global newest-first list are updates 1 and 0, because update 2 is
            // row 1.
            Assert.Equal(new[] { "J27 update 1", "J27 update 0" }, updateDAL.GetUpdateList(2, 3).Select(u => u.UpdateTitle));
            int count = updateDAL.GetList("").Tables[0].Rows.Count;
            // A range starting past the total row count is empty.
            Assert.Empty(updateDAL.GetUpdateList(count + 1, count + 5));
            UpdateViewModel info = updateDAL.GetUpdateInfoById(ids[2]);
            Assert.True(info.ShowContentBrief);
            Assert.Equal(1, info.CommentCount);
            Assert.Equal(owner.UserID, info.ProjectOwnerId);
        }

        [Fact]
        public void J28_UpdateComments()
        {
            Projects.UpdateComments commentDAL = new Projects.UpdateComments();
            WAModel.Users.User user = Data.NewUser("j28");
            // A per-user UpdateID that no update row uses keeps this test's comments apart.
            int updateId = 280000 + user.UserID;
            int first = commentDAL.Add(new WAModel.Projects.UpdateComments { UpdateID = updateId, UserID = user.UserID, UserNickName = user.NickName, IsProjectOwner = false, CommentContent = "Nice", CreatedTime = Data.Now });
            int second = commentDAL.Add(new WAModel.Projects.UpdateComments { UpdateID = updateId, UserID = user.UserID, UserNickName = user.NickName, IsProjectOwner = true, CommentContent = "Thanks", CreatedTime = Data.Now.AddMinutes(1) });

            Assert.Equal(first + 1, second);
            Assert.True(commentDAL.Exists(first));
            Assert.Equal(second + 1, commentDAL.GetMaxId());
            WAModel.Projects.UpdateComments model = commentDAL.GetModel(second);
            Assert.True(model.IsProjectOwner);
            model.CommentContent = "Thank you";
            commentDAL.Update(model);
            Assert.Equal("Thank you", commentDAL.GetModel(second).CommentContent);
            string where = "UpdateID=" + updateId;
            Assert.Equal(new[] { "Nice", "Thank you" }, commentDAL.GetModelList(where).Select(c => c.CommentContent));
            // GetList returns the commenter's photo with each comment.
            Assert.Equal(new[] { user.Photo, user.Photo }, Data.Column(commentDAL.GetList(where).Tables[0], "Photo"));
            Assert.Equal(new[] { "Thank you" }, Data.Column(commentDAL.GetList(1, where, "CreatedTime desc").Tables[0], "CommentContent"));
            int total;
            Assert.Equal(2, commentDAL.GetTableList(where, out total).Rows.Count);
            Assert.Equal(2, total);
            int count;
            // With a top of 1 only one row comes back, but the out count still reports both
            // matches.
            Assert.Equal(new[] { "Thank you" }, Data.Column(commentDAL.GetTableList(1, where, out count), "CommentContent"));
            Assert.Equal(2, count);

            commentDAL.Delete(first);
            Assert.False(commentDAL.Exists(first));
        }
    }
}
