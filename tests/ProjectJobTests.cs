using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using QuasaLia.WAModel.Common;
using QuasaLia.WAModel.ViewModels;
using Xunit;

namespace QuasaLia.TELLALOR.Tests
{
    [Collection("database")]
    public class ProjectJobTests
    {
        /// <summary>
        /// xUnit builds a new class instance per test, so each test gets its own DAL object.
        /// </summary>
        private readonly Projects.Project projectDAL = new Projects.Project();

        /// <summary>
        /// Lists such as newest or hot span the whole shared database; filtering by prefix keeps
        /// only this test's rows in their returned order.
        /// </summary>
        private static List<string> Names(IEnumerable<ProjectShowModel> list, string prefix)
        {
            return list.Select(p => p.ProjectName).Where(n => n.StartsWith(prefix)).ToList();
        }

        [Fact]
        public void J10_PromotionSources()
        {
            Projects.PopularizeSource sourceDAL = new Projects.PopularizeSource();
            string identity = Data.Unique("wb");
            sourceDAL.Add(new WAModel.Projects.PopularizeSource
            {
                ProjectID = 1001, SourceName = "Weibo", SourceIdentity = identity, SourceStartDate = Data.Now, SourceRemark = "spring"
            });
            // The DAL takes a raw where fragment; the identity from Unique holds only letters, an
            // underscore and digits, so inlining it in quotes is enough.
            string where = "SourceIdentity='" + identity + "'";
            Assert.Equal(new[] { "0" }, Data.Column(sourceDAL.GetList(where, "SourceID"), "AccessCount"));

            // Two hits for 1001 and one for 1002 on the same identity leave AccessCount at 2, so
            // the increment matches on both ProjectID and SourceIdentity.
            sourceDAL.UpdateAccessCount(1001, identity);
            sourceDAL.UpdateAccessCount(1001, identity);
            sourceDAL.UpdateAccessCount(1002, identity);
            DataRow row = sourceDAL.GetList(where, null).Rows[0];
            Assert.Equal(2, Convert.ToInt32(row["AccessCount"]));

            sourceDAL.Delete(Convert.ToInt32(row["SourceID"]));
            // After the delete, an empty order string is also accepted and no row remains.
            Assert.Empty(sourceDAL.GetList(where, "").Rows);
        }

        [Fact]
        public void J11_ProjectRecords()
        {
            WAModel.Users.User owner = Data.NewUser("j11");
            WAModel.Projects.Project added = Data.NewProject(owner.UserID, Data.Unique("J11"), goal: 2500.5m, cityCode: "77");
            int id = added.ProjectID;

            Assert.True(projectDAL.Exists(id));
            // GetMaxId gives the next id, one past the row just added; this holds only because no
            // other insert runs between them.
            Assert.Equal(id + 1, projectDAL.GetMaxId());
            WAModel.Projects.Project project = projectDAL.GetModel(id);
            Assert.Equal(added.ProjectName, project.ProjectName);
            Assert.Equal(2500.5m, project.Goal);
            // DueDate round-trips exactly because Data.Now carries no fractional seconds.
            Assert.Equal(added.DueDate, project.DueDate);
            Assert.Equal("77", project.CityCode);

            project.ProjectName += " v2";
            project.Status = "AUDITING";
            projectDAL.Update(project);
            Assert.Equal("AUDITING", projectDAL.GetModel(id).Status);
            Assert.Equal(1, projectDAL.GetCount("UserID=" + owner.UserID));
            Assert.Equal(new[] { project.ProjectName }, Data.Column(projectDAL.GetList("ProjectID=" + id).Tables[0], "ProjectName"));
            Data.NewProject(owner.UserID, "J11 second");
            // GetList(top, where, order) with top 1 and ProjectID desc returns only the most
            // recently added project.
            Assert.Equal(new[] { "J11 second" }, Data.Column(projectDAL.GetList(1, "UserID=" + owner.UserID, "ProjectID desc").Tables[0], "ProjectName"));
            List<WAModel.Projects.Project> listed = projectDAL.GetModelList("UserID=" + owner.UserID);
            Assert.Equal(new[] { project.ProjectName, "J11 second" }, listed.Select(p => p.ProjectName));
            // Compares the two fields as one tuple, so a mismatch shows both values.
            Assert.Equal(("CC", added.CreateTime), (listed[0].CreationCode, listed[0].CreateTime));

            projectDAL.Delete(id);
            Assert.False(projectDAL.Exists(id));
        }

        [Fact]
        public void J12_ProjectCountsOfUser()
        {
            WAModel.Users.User user = Data.NewUser("j12");
            WAModel.Users.User other = Data.NewUser("j12b");
            WAModel.Projects.Project a = Data.NewProject(user.UserID, "J12 a");
            WAModel.Projects.Project b = Data.NewProject(user.UserID, "J12 b");
            Data.NewProject(other.UserID, "J12 c");
            // Project a gets one PAID back; project b gets LOCKED, CANCELED and OVERDUE backs, all
            // from the same user.
            Data.Back(a.ProjectID, user.UserID, 10m, "PAID");
            Data.Back(b.ProjectID, user.UserID, 10m, "LOCKED");
            Data.Back(b.ProjectID, user.UserID, 10m, BackStatus.CANCELED.ToString());
            Data.Back(b.ProjectID, user.UserID, 10m, BackStatus.OVERDUE.ToString());
            Management.Subscribe subscribeDAL = new Management.Subscribe();
            subscribeDAL.Add(new WAModel.Management.Subscribe { ProjectID = a.ProjectID, Email = user.Email, CreatedTime = Data.Now });
            subscribeDAL.Add(new WAModel.Management.Subscribe { ProjectID = b.ProjectID, Email = user.Email, CreatedTime = Data.Now });

            // The project owned by the other user is not counted.
            Assert.Equal(2, projectDAL.GetCreatedCountByUser(user.UserID));
            // Four back rows over two projects give 2, so each backed project is counted once.
            Assert.Equal(2, projectDAL.GetSupportedCountByUser(user.UserID));
            // Starred projects are found through subscription rows keyed by the user's email.
            Assert.Equal(2, projectDAL.GetStarredCountByUser(user.UserID));
            Assert.Equal(0, projectDAL.GetStarredCountByUser(other.UserID));
        }

        [Fact]
        public void J13_OwnerAndAdminProjectLists()
        {
            Data.City(9301, "Xiamen");
            WAModel.Users.User owner = Data.NewUser("j13");
            // A unique status value makes the admin auditing query return only this project.
            WAModel.Projects.Project project = Data.NewProject(owner.UserID, "J13 audited", status: "J13AUDITING", cityCode: "9301");
            Data.Back(project.ProjectID, owner.UserID, 100m, "PAID");
            Data.Back(project.ProjectID, owner.UserID, 50m, "LOCKED");
            // A createdDaysAgo of -1 sets CreateTime a day after Now, which lets this project head
            // GetMostRecentlyProject(1) over rows from other tests.
            WAModel.Projects.Project newest = Data.NewProject(owner.UserID, "J13 newest", createdDaysAgo: -1);

            DataTable mine = projectDAL.QueryProjectListByUser(owner.UserID);
            DataRow row = mine.Rows.Cast<DataRow>().Single(r => r["ProjectName"].ToString() == "J13 audited");
            // 100 PAID plus 50 LOCKED gives 150 over 2 backs.
            Assert.Equal(150m, Convert.ToDecimal(row["TotalBackAmount"]));
            Assert.Equal(2, Convert.ToInt32(row["TotalBackCount"]));
            Assert.Equal(2, mine.Rows.Count);

            DataRow auditing = projectDAL.GetAuditingProjectListByProjectStatus("J13AUDITING").Rows.Cast<DataRow>().Single();
            Assert.Equal(owner.NickName, auditing["NickName"]);
            // Location is resolved from the project's city code to the city added above.
            Assert.Equal("Xiamen", auditing["Location"]);

            // The where fragment must use the query's project alias.
            DataRow listed = projectDAL.GetProjectList("project.ProjectID=" + newest.ProjectID).Rows.Cast<DataRow>().Single();
            Assert.Equal(owner.Email, listed["Email"]);
            Assert.Equal("J13 newest", projectDAL.GetMostRecentlyProject(1).Rows[0]["ProjectName"]);
        }

        [Fact]
        public void J14_BrowseLists()
        {
            WAModel.Users.User owner = Data.NewUser("j14");
            WAModel.Users.User backer = Data.NewUser("j14b");
            // hot: SUCCESS, goal 100, due in 2 days; old: END, created 10 days ago; running: goal
            // 500, due in 1 day, no backs.
            WAModel.Projects.Project hot = Data.NewProject(owner.UserID, "J14 hot", status: "SUCCESS", goal: 100m, dueDays: 2);
            WAModel.Projects.Project old = Data.NewProject(owner.UserID, "J14 old", status: "END", goal: 100m, dueDays: 20, createdDaysAgo: 10);
            Data.NewProject(owner.UserID, "J14 running", goal: 500m, dueDays: 1);
            Data.Back(hot.ProjectID, backer.UserID, 150m, "PAID");
            Data.Back(hot.ProjectID, backer.UserID, 70m, "CANCELED");
            Data.Back(old.ProjectID, backer.UserID, 29m, "LOCKED");

            string where = "project.ProjectName like 'J14%'";
            List<ProjectShowModel> all = projectDAL.GetProjectShowModelList(where, 1, 10);
            // The rows come back in the reverse of insertion order.
            Assert.Equal(new[] { "J14 running", "J14 old", "J14 hot" }, all.Select(p => p.ProjectName));
            // The paging arguments act as first and last row numbers, counted from 1; rows 2 to 2
            // give just the middle project.
            Assert.Equal(new[] { "J14 old" }, projectDAL.GetProjectShowModelList(where, 2, 2).Select(p => p.ProjectName));
            // Rows 4 to 9 are past the three matching projects, so the list is empty.
            Assert.Empty(projectDAL.GetProjectShowModelList(where, 4, 9));
            ProjectShowModel shown = all[2];
            // The 70 CANCELED back is left out: 150 from a single back, and 150 / 100 goal gives
            // 150 percent.
            Assert.Equal(150m, shown.TotalBack);
            Assert.Equal(1, shown.TotalBackCount);
            Assert.Equal(150, shown.TotalBackPercentage);
            Assert.Equal(2, shown.DueDays);
            Assert.Equal(owner.NickName, shown.UserName);
            // old's 29 LOCKED back against a goal of 100 gives 29 percent, so LOCKED backs count
            // toward the percentage.
            Assert.Equal(29, all[1].TotalBackPercentage);

            Assert.Equal(new[] { "J14 hot" }, Names(projectDAL.GetNewestProjectShowModelList(1, 1000), "J14"));
            Assert.Equal(new[] { "J14 hot" }, Names(projectDAL.GetHotProjectShowModelList(1, 1000), "J14"));
            Assert.Equal(new[] { "J14 hot" }, Names(projectDAL.GetEndingProjectShowModelList(1, 1000), "J14"));
            Assert.Equal(new[] { "J14 hot" }, Names(projectDAL.GetBackMoreThan100ProjectShowModelList(1, 1000), "J14"));
            // Every category list except this last one keeps only hot among the J14 rows; this one
            // also keeps old.
            Assert.Equal(new[] { "J14 hot", "J14 old" }, Names(projectDAL.GetWeiWeiProjectShowModelList(1, 1000), "J14"));
        }

        [Fact]
        public void J15_RecommendedLists()
        {
            WAModel.Users.User owner = Data.NewUser("j15");
            WAModel.Projects.Project home = Data.NewProject(owner.UserID, "J15 home");
            WAModel.Projects.Project discover = Data.NewProject(owner.UserID, "J15 discover");
            WAModel.Projects.Project category = Data.NewProject(owner.UserID, "J15 category", categoryId: "7");
            string insert = "insert into T_ProjectRecommended(ProjectID,RecommendCategory,ProjectCategoryID) values (@p,@c,@k)";
            // A null ProjectCategoryID marks a recommendation that has no project category.
            Data.Sql(insert, "@p", home.ProjectID, "@c", "HomePage", "@k", DBNull.Value);
            Data.Sql(insert, "@p", discover.ProjectID, "@c", "Discover", "@k", DBNull.Value);
            Data.Sql(insert, "@p", category.ProjectID, "@c", "HomePage", "@k", 7);

            // Passing null returns only the HomePage row without a category, and passing 7 returns
            // only the category row.
            Assert.Equal(new[] { "J15 home" }, projectDAL.GetProjectShowModelListByRecommendCategory("HomePage", null).Select(p => p.ProjectName));
            Assert.Equal(new[] { "J15 category" }, projectDAL.GetProjectShowModelListByRecommendCategory("HomePage", 7).Select(p => p.ProjectName));
            RecommendCategory[] places = { RecommendCategory.HomePage, RecommendCategory.Discover };
            // "Catetory" is a separate overload that takes several places plus the same first/last
            // row paging; rows 2 to 2 give the second row, and rows 3 to 4 lie past the end.
            Assert.Equal(new[] { "J15 home", "J15 discover" }, projectDAL.GetProjectShowModelListByRecommendCatetory(places, 1, 10).Select(p => p.ProjectName));
            Assert.Equal(new[] { "J15 discover" }, projectDAL.GetProjectShowModelListByRecommendCatetory(places, 2, 2).Select(p => p.ProjectName));
            Assert.Empty(projectDAL.GetProjectShowModelListByRecommendCatetory(places, 3, 4));
        }

        [Fact]
        public void J16_ProjectDetailViews()
        {
            Data.City(9302, "Xining");
            WAModel.Users.User owner = Data.NewUser("j16");
            WAModel.Users.User backer = Data.NewUser("j16b");
            WAModel.Projects.Project project = Data.NewProject(owner.UserID, "J16 detail", status: ProjectStatus.RETURNED.ToString(), goal: 1000m, dueDays: 10, cityCode: "9302");
            WAModel.Projects.Project overdue = Data.NewProject(owner.UserID, "J16 overdue", createdDaysAgo: 1);
            // 10.10 PAID plus 20.20 LOCKED gives 30.30 over 2 backs; the 999 CANCELED back is
            // excluded. 30.30 / 1000 × 100 gives 3.03 percent.
            Data.Back(project.ProjectID, backer.UserID, 10.10m, "PAID");
            Data.Back(project.ProjectID, backer.UserID, 20.20m, "LOCKED");
            Data.Back(project.ProjectID, backer.UserID, 999m, "CANCELED");
            Data.Back(overdue.ProjectID, backer.UserID, 10m, BackStatus.OVERDUE.ToString());
            new Management.Subscribe().Add(new WAModel.Management.Subscribe { ProjectID = project.ProjectID, Email = backer.Email, CreatedTime = Data.Now });

            ProjectViewModel view = projectDAL.GetProjectViewModelByProjectID(project.ProjectID).Single();
            Assert.Equal(30.30m, view.TotalBackAmount);
            Assert.Equal(2, view.BackCount);
            Assert.Equal(3.03m, view.Percentage);
            Assert.Equal(10, view.DuaDays);
            Assert.Equal("Xining", view.Location);
            // CityCode on the view model is numeric, while the project stores it as a string.
            Assert.Equal(9302, view.CityCode);
            Assert.Equal(owner.NickName, view.ProjectNickName);
            Assert.Equal(owner.UserID, view.ProjectUserId);
            Assert.Equal(new[] { "J16 detail", "J16 overdue" }, projectDAL.GetProjectViewModelByCreator(owner.UserID).Select(v => v.ProjectName));
            Assert.Equal(new[] { "J16 detail" }, projectDAL.GetProjectViewModelByStatus(ProjectStatus.RETURNED).Select(v => v.ProjectName));
            // One row per counted back: the PAID and LOCKED backs on detail appear, while its
            // CANCELED back and the OVERDUE back on overdue do not.
            Assert.Equal(new[] { "J16 detail", "J16 detail" }, projectDAL.GetProjectViewModelBySupporter(backer.UserID).Select(v => v.ProjectName));
            Assert.Equal(new[] { "J16 detail" }, projectDAL.GetProjectViewModelByStarred(backer.Email).Select(v => v.ProjectName));
        }

        [Fact]
        public void J17_BackerSubscriptionOverview()
        {
            WAModel.Users.User owner = Data.NewUser("j17");
            WAModel.Users.User backer = Data.NewUser("j17b");
            WAModel.Projects.Project a = Data.NewProject(owner.UserID, "J17 a");
            WAModel.Projects.Project b = Data.NewProject(owner.UserID, "J17 b");
            Data.Back(a.ProjectID, backer.UserID, 10m, "PAID");
            Data.Back(a.ProjectID, backer.UserID, 20m, "PAID");
            Data.Back(b.ProjectID, backer.UserID, 10m, "LOCKED");
            new Projects.ProjectNoticeSubscribe().Add(new WAModel.Projects.ProjectNoticeSubscribe { ProjectID = a.ProjectID, UserID = backer.UserID, CreatedTime = Data.Now });

            // Two backs on a and one on b still yield one row per backed project.
            DataTable overview = projectDAL.GetProjectSubscribe(backer.UserID);

            Assert.Equal(2, overview.Rows.Count);
            Dictionary<string, string> subscribed = overview.Rows.Cast<DataRow>().ToDictionary(r => r["ProjectName"].ToString(), r => r["IsSubscribe"].ToString());
            // IsSubscribe is text, and it is "true" only where a notice subscription row exists
            // (project a).
            Assert.Equal("true", subscribed["J17 a"]);
            Assert.Equal("false", subscribed["J17 b"]);
            Assert.All(overview.Rows.Cast<DataRow>(), r => Assert.Equal(backer.Email, r["BackUserEmail"]));
        }

        [Fact]
        public void J18_ProjectReports()
        {
            WAModel.Users.User owner = Data.NewUser("j18");
            WAModel.Users.User backer = Data.NewUser("j18b");
            WAModel.Projects.Project project = Data.NewProject(owner.UserID, "J18 report");
            string reward = "insert into T_ProjectReward(ProjectID,Amount,Description) values (@p,@a,@d)";
            Data.Sql(reward, "@p", project.ProjectID, "@a", 10m, "@d", "Postcard");
            Data.Sql(reward, "@p", project.ProjectID, "@a", 50m, "@d", "T-shirt");
            int postcard = Convert.ToInt32(Data.Scalar("select RewardID from T_ProjectReward where ProjectID=@p and Amount=10", "@p", project.ProjectID));
            // Assumes the two reward inserts got consecutive identity values.
            int shirt = postcard + 1;
            Data.Back(project.ProjectID, backer.UserID, 10m, "PAID", postcard);
            Data.Back(project.ProjectID, backer.UserID, 10m, "PAID", postcard);
            Data.Back(project.ProjectID, backer.UserID, 50m, "LOCKED", shirt);
            Data.Back(project.ProjectID, backer.UserID, 10m, BackStatus.PAYED.ToString(), postcard);
            // A back stored under the negated project id must not reach any of this project's
            // reports.
            Data.Back(-project.ProjectID, backer.UserID, 50m, "PAID", shirt);
            new Projects.ProjectSurveyReport().Add(new WAModel.Projects.ProjectSurveyReport { ProjectID = project.ProjectID, RewardID = postcard, ReportContent = "Your address?", Amount = 10m });

            // Tier 10 has two PAID backs plus one PAYED back, so 3 pledges and 30 total; with the
            // 50 LOCKED tier the sum is 80, and 30 / 80 gives 37.5 percent.
            DataTable amounts = projectDAL.GetAmountReport(project.ProjectID);
            DataRow tier10 = amounts.Rows.Cast<DataRow>().Single(r => Convert.ToDecimal(r["TierAmount"]) == 10m);
            Assert.Equal(3, Convert.ToInt32(tier10["PLEDGES"]));
            Assert.Equal(30m, Convert.ToDecimal(tier10["TotalOneAmount"]));
            Assert.Equal(37.5m, Convert.ToDecimal(tier10["AmountPercentage"]));
            Assert.Equal(2, amounts.Rows.Count);

            // This report counts only 2 postcard pledges, so the PAYED back that the amount report
            // includes is left out here.
            DataTable rewards = projectDAL.GetRewardDistributeReport(project.ProjectID);
            // Sorted so the comparison does not depend on row order.
            Assert.Equal(new[] { "Postcard:2:20", "T-shirt:1:50" }, rewards.Rows.Cast<DataRow>()
                .Select(r => r["Description"] + ":" + r["Pledges"] + ":" + Convert.ToDecimal(r["Total"])).OrderBy(s => s));
            // Rounded to two places, because per-reward percentages need not add to exactly 100.
            Assert.Equal(100m, Math.Round(rewards.Rows.Cast<DataRow>().Sum(r => Convert.ToDecimal(r["AmountPercentage"])), 2));

            // Single() asserts one mail row for the postcard survey, even though the backer holds
            // several postcard backs.
            DataRow mail = projectDAL.GetReportEmailList(project.ProjectID).Rows.Cast<DataRow>().Single();
            Assert.Equal(backer.Email, mail["backEmail"]);
            Assert.Equal(owner.NickName, mail["prjNickName"]);
            Assert.Equal("Postcard", mail["Description"]);
            Assert.Equal("Your address?", mail["ReportContent"]);
        }
    }
}
