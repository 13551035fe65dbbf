using System;
using System.Data.SqlClient;
using System.Linq;
using Xunit;

namespace QuasaLia.TELLALOR.Tests
{
    /// <summary>The rules, branches and error paths that the jobs rest on.</summary>
    [Collection("database")]
    public class RuleTests
    {
        [Fact]
        public void GetModel_of_a_missing_key_answers_null()
        {
            Assert.Null(new Common.FAQ().GetModel(-1));
            Assert.Null(new Management.Subscribe().GetModel("nobody@test.example", -1));
            Assert.Null(new Payment.Order().GetModel("none"));
            Assert.Null(new Projects.Project().GetModel(-1));
            Assert.Null(new Projects.ProjectCreationCode().GetModel("none"));
            Assert.Null(new Projects.ProjectProposal().GetModel(-1));
            Assert.Null(new Projects.ProjectSurvey().GetModel(-1));
            Assert.Null(new Projects.ProjectSurveyReport().GetModel(-1));
            Assert.Null(new Projects.ProjectUpdate().GetModel(-1));
            Assert.Null(new Projects.UpdateComments().GetModel(-1));
            Assert.Null(new Users.Active().GetModel(-1));
            Assert.Null(new Users.Message().GetModel(-1));
            Assert.Null(new Users.User().GetModel(-1));
            Assert.Null(new Users.User().GetUserByEmail("nobody@test.example"));
        }

        [Fact]
        public void Active_top_lists_refuse_a_top_below_one()
        {
            Assert.Throws<ArgumentException>(() => new Users.Active().GetTopList(0, ""));
            Assert.Throws<ArgumentException>(() => new Users.Active().GetTopDetailList(-1, ""));
        }

        [Fact]
        public void Proposal_queries_log_a_database_error_and_answer_null()
        {
            Projects.ProjectProposal proposalDAL = new Projects.ProjectProposal();
            Assert.Null(proposalDAL.GetModelList("NoSuchColumn=1"));

            string connectionString = DBHelper.connectionString;
            try
            {
                DBHelper.connectionString = "Data Source=127.0.0.1,1;Connect Timeout=2;Encrypt=false";
                Assert.Null(proposalDAL.GetProposalListByStatus("NEW", "admin"));
            }
            finally
            {
                DBHelper.connectionString = connectionString;
            }
        }

        [Fact]
        public void UpdateSubscribe_rolls_back_when_one_insert_fails()
        {
            Management.Subscribe subscribeDAL = new Management.Subscribe();
            string email = Data.Unique("rollback") + "@test.example";
            subscribeDAL.Add(new WAModel.Management.Subscribe { ProjectID = 701, Email = email, CreatedTime = Data.Now });

            Assert.Throws<SqlException>(() => subscribeDAL.UpdateSubscribe(new[] { "702", "x1" }, email));

            Assert.Equal(1, subscribeDAL.GetCountByUserEmail(email));
            Assert.NotNull(subscribeDAL.GetModel(email, 701));
            Assert.Null(subscribeDAL.GetModel(email, 702));
        }

        [Fact]
        public void Ending_soon_reminders_take_projects_due_within_48_hours()
        {
            Management.Subscribe subscribeDAL = new Management.Subscribe();
            WAModel.Users.User owner = Data.NewUser("window");
            string email = Data.Unique("window") + "@test.example";
            foreach (double hours in new[] { -1, 47.5, 49.5 })
            {
                WAModel.Projects.Project project = Data.NewProject(owner.UserID, "window " + hours, dueDays: hours / 24);
                subscribeDAL.Add(new WAModel.Management.Subscribe { ProjectID = project.ProjectID, Email = email, CreatedTime = Data.Now });
            }

            Assert.Equal(new[] { "window 47.5" }, subscribeDAL.GetNoticeSubscribeList().Rows.Cast<System.Data.DataRow>()
                .Where(r => r["email"].ToString() == email).Select(r => r["ProjectName"].ToString()));
        }

        [Fact]
        public void Paged_lists_keep_their_bounds()
        {
            WAModel.Users.User owner = Data.NewUser("paging");
            for (int i = 1; i <= 4; i++) Data.NewProject(owner.UserID, "Paging " + i);
            Projects.Project projectDAL = new Projects.Project();
            Assert.Equal(new[] { "Paging 3", "Paging 2" }, projectDAL.GetProjectShowModelList("project.UserID=" + owner.UserID, 2, 3).Select(p => p.ProjectName));
            Assert.Empty(projectDAL.GetProjectShowModelList("project.UserID=" + owner.UserID, 5, 9));

            Projects.ProjectUpdate updateDAL = new Projects.ProjectUpdate();
            WAModel.Projects.Project project = Data.NewProject(owner.UserID, "Paging updates");
            updateDAL.Add(new WAModel.Projects.ProjectUpdate { ProjectID = project.ProjectID, UpdateTitle = "oldest", UpdateContent = "", UpdateTime = Data.Now.AddYears(-100), OnlyBacker = false, Sequnce = 1 });
            int count = updateDAL.GetList("").Tables[0].Rows.Count;
            Assert.Equal(new[] { "oldest" }, updateDAL.GetUpdateList(count, count + 5).Select(u => u.UpdateTitle));
            Assert.Empty(updateDAL.GetUpdateList(count + 1, count + 5));
        }
    }
}
