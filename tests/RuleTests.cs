/*
 * Checks edge cases of the data-access classes against a real database. Lookups of absent keys
 * return null, top-N queries reject counts below one, and proposal queries turn database failures
 * into null. A subscription rewrite is expected to be all-or-nothing. The "database" collection
 * keeps these tests serial, which matters because one test swaps the static
 * DBHelper.connectionString that every data-access class reads.
 */
using System;
using System.Data.SqlClient;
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
            // -1 and "none" are keys no row carries, so each GetModel must map an empty result to
            // null rather than throw.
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
            // Zero and a negative count must both throw ArgumentException, for the plain list and
            // the detail list alike.
            Assert.Throws<ArgumentException>(() => new Users.Active().GetTopList(0, ""));
            Assert.Throws<ArgumentException>(() => new Users.Active().GetTopDetailList(-1, ""));
        }

        [Fact]
        public void Proposal_queries_log_a_database_error_and_answer_null()
        {
            Projects.ProjectProposal proposalDAL = new Projects.ProjectProposal();
            // An unknown column makes the SQL fail; the call must swallow that error and return
            // null instead of raising SqlException.
            Assert.Null(proposalDAL.GetModelList("NoSuchColumn=1"));

            // The connection string is process-wide state, so it is saved here and restored in
            // finally; otherwise every later test would target the dead address.
            string connectionString = DBHelper.connectionString;
            try
            {
                // Port 1 on loopback with a two-second timeout fails fast, covering the
                // connect-failure path rather than a bad query.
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
            // This existing subscription to project 701 is the baseline the failed update must
            // leave untouched.
            subscribeDAL.Add(new WAModel.Management.Subscribe { ProjectID = 701, Email = email, CreatedTime = Data.Now });

            // "x1" is not a numeric project ID, so the insert for it fails after "702"; the
            // SqlException must reach the caller.
            Assert.Throws<SqlException>(() => subscribeDAL.UpdateSubscribe(new[] { "702", "x1" }, email));

            // A count of 1, with 701 kept and 702 absent, shows the whole update was undone, not
            // just the failing insert.
            Assert.Equal(1, subscribeDAL.GetCountByUserEmail(email));
            Assert.NotNull(subscribeDAL.GetModel(email, 701));
            Assert.Null(subscribeDAL.GetModel(email, 702));
        }
    }
}
