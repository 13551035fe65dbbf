using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Threading;
using SqlServerStandIn;
using Xunit;

namespace QuasaLia.TELLALOR.Tests
{
    /// <summary>Starts the SQL Server stand-in on a free port with sql/schema.sql and points DBHelper at it.</summary>
    public sealed class DatabaseFixture : IDisposable
    {
        /// <summary>
        /// Owned by the fixture for the whole collection run and released only in Dispose.
        /// </summary>
        private readonly TdsServer server;

        public DatabaseFixture()
        {
            server = new TdsServer(Path.Combine(AppContext.BaseDirectory, "schema.sql"), 0);
            server.Start();
            // DBHelper.connectionString is static, so from here on every DAL instance in the test
            // process talks to this server.
            DBHelper.connectionString = "Data Source=127.0.0.1," + server.Port + ";Initial Catalog=QuasaLia;User ID=sa;Password=test;Encrypt=false";
        }

        public void Dispose()
        {
            // Clears pooled connections before the server goes away, so none stay open against a
            // closed port.
            SqlConnection.ClearAllPools();
            server.Dispose();
        }
    }

    /// <summary>
    /// Test classes tagged [Collection("database")] share one DatabaseFixture, and xUnit runs the
    /// tests of one collection one at a time; several asserts on consecutive identity values depend
    /// on that.
    /// </summary>
    [CollectionDefinition("database")]
    public sealed class DatabaseCollection : ICollectionFixture<DatabaseFixture>
    {
    }

    /// <summary>Test data: through the DAL where a DAL class writes the table, else parameterized SQL.</summary>
    public static class Data
    {
        /// <summary>
        /// Shared by every Unique call; Interlocked.Increment keeps each increment atomic when
        /// tests run on several threads.
        /// </summary>
        private static int counter;

        /// <summary>
        /// Truncated to whole seconds and fixed once per run, so a datetime written and read back
        /// compares equal to Now, e.g. 12:00:00.73 becomes 12:00:00.
        /// </summary>
        public static readonly DateTime Now = new DateTime(DateTime.Now.Ticks / TimeSpan.TicksPerSecond * TimeSpan.TicksPerSecond);

        public static string Unique(string tag)
        {
            // Suffixes a process-wide counter, e.g. Unique("j11") gives "j11_1", then "j11_2"; the
            // names are unique only within one run.
            return tag + "_" + Interlocked.Increment(ref counter);
        }

        public static WAModel.Users.User NewUser(string tag, decimal balance = 0m)
        {
            string id = Unique(tag);
            WAModel.Users.User user = new WAModel.Users.User
            {
                Email = id + "@test.example", ContactEmail = "", Password = "pw-" + id, Photo = id + ".jpg",
                PersonalIntroduce = "", HomepageAddress = id, Address = "", NickName = "Nick " + id, RegisterTime = Now,
                RealName = "", AlipayAccountNumber = "", IDNumber = "", SinaWeiboShow = "", Balance = balance
            };
            // The id returned by the Users DAL Add is copied onto the model, and callers use it as
            // the foreign key for projects and backs.
            user.UserID = new Users.User().Add(user);
            return user;
        }

        /// <summary>
        /// Times are offsets from Now, so a negative createdDaysAgo gives a CreateTime in the
        /// future.
        /// </summary>
        public static WAModel.Projects.Project NewProject(int userId, string name, string status = "RUNNING", decimal goal = 1000m,
            double dueDays = 30, double createdDaysAgo = 0, string cityCode = "0", string categoryId = "1")
        {
            WAModel.Projects.Project project = new WAModel.Projects.Project
            {
                UserID = userId, ProjectName = name, Description = "About " + name, ProjectPhoto = name + ".jpg",
                CategoryID = categoryId, CategoryDesc = "Category " + categoryId, CityCode = cityCode, Status = status, Goal = goal,
                DueDate = Now.AddDays(dueDays), VideoCode = "", DetailDesc = "", BackEmail = "", CancelEmail = "", ADContent = "",
                ADPhoto = "", Editor = "editor", CreationCode = "CC", CreateTime = Now.AddDays(-createdDaysAgo)
            };
            // The id returned by Add is stored on the model so tests can query by ProjectID.
            project.ProjectID = new Projects.Project().Add(project);
            return project;
        }

        public static void Back(int projectId, int userId, decimal amount, string status, int rewardId = 0)
        {
            // No DAL is used for back rows, so the insert is plain parameterized SQL; BackTime is
            // always Now and RewardID defaults to 0.
            Sql("insert into T_ProjectBack(ProjectID,UserID,RewardID,Amount,Status,BackTime) values (@ProjectID,@UserID,@RewardID,@Amount,@Status,@BackTime)",
                "@ProjectID", projectId, "@UserID", userId, "@RewardID", rewardId, "@Amount", amount, "@Status", status, "@BackTime", Now);
        }

        public static void City(int code, string name)
        {
            // CountryCode is fixed at "86" and the numeric code is stored as its string form.
            new Common.City().Add(new WAModel.Common.City { CityCode = code.ToString(), CountryCode = "86", CityName = name });
        }

        /// <summary>Runs parameterized SQL: name, value, name, value…</summary>
        public static void Sql(string sql, params object[] pairs)
        {
            DBHelper.ExecuteSql(sql, Parameters(pairs));
        }

        public static object Scalar(string sql, params object[] pairs)
        {
            return DBHelper.GetSingle(sql, Parameters(pairs));
        }

        /// <summary>
        /// Expects an even-length array of string name followed by value; an odd length throws at
        /// pairs[i + 1], and a non-string name throws InvalidCastException.
        /// </summary>
        private static SqlParameter[] Parameters(object[] pairs)
        {
            List<SqlParameter> parameters = new List<SqlParameter>();
            for (int i = 0; i < pairs.Length; i += 2)
            {
                // Example: ("@p", 5, "@c", "x") builds @p=5 when i is 0 and @c="x" when i is 2;
                // DBNull.Value passes through as a SQL NULL.
                parameters.Add(new SqlParameter((string)pairs[i], pairs[i + 1]));
            }
            return parameters.ToArray();
        }

        public static List<string> Column(DataTable table, string column)
        {
            // Each cell goes through ToString, so numbers compare as text such as "0", and DBNull
            // becomes an empty string.
            return table.Rows.Cast<DataRow>().Select(r => r[column].ToString()).ToList();
        }
    }
}
