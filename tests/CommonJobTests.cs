/*
 * Runs the Common, Management and Payment DAL classes against the shared test database. Each test
 * seeds rows through the Data helper, calls the DAL, checks what it reads back, and often then
 * updates or deletes and checks again. Names, emails and sequence keys come from Data.Unique, and
 * each test uses its own city codes (9101/9102, 9201/9202). A test's filters therefore match only
 * its own rows, and the counts and sums below assume that no other rows carry these keys.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using QuasaLia.WAModel.Common;
using Xunit;

namespace QuasaLia.TELLALOR.Tests
{
    /// <summary>
    /// xUnit runs tests that share a collection one at a time, so these tests never touch the
    /// shared database concurrently.
    /// </summary>
    [Collection("database")]
    public class CommonJobTests
    {
        [Fact]
        public void J01_Cities()
        {
            Common.City cityDAL = new Common.City();
            Data.City(9101, "Hangzhou");
            Data.City(9102, "Ningbo");
            WAModel.Users.User owner = Data.NewUser("j01");
            // Three projects go in 9101 and one in 9102. The top-two project count must therefore
            // list Hangzhou with 3 first and then Ningbo with 1.
            for (int i = 0; i < 3; i++) Data.NewProject(owner.UserID, "J01 project " + i, cityCode: "9101");
            Data.NewProject(owner.UserID, "J01 project Ningbo", cityCode: "9102");

            DataTable one = cityDAL.GetList("CityCode=9101").Tables[0];
            Assert.Equal(new[] { "Hangzhou" }, Data.Column(one, "CityName"));
            // Both cities match, and ordering by code descending with a top of 1 leaves only 9102.
            DataTable top = cityDAL.GetList(1, "CityCode in (9101,9102)", "CityCode desc").Tables[0];
            Assert.Equal(new[] { "9102" }, Data.Column(top, "CityCode"));

            DataTable counts = cityDAL.GetTopProjectCountCityList(2);
            Assert.Equal(2, counts.Rows.Count);
            Assert.Equal("Hangzhou", counts.Rows[0]["CityName"]);
            Assert.Equal(3, Convert.ToInt32(counts.Rows[0]["PCount"]));
            Assert.Equal(1, Convert.ToInt32(counts.Rows[1]["PCount"]));

            cityDAL.Update(new WAModel.Common.City { CityCode = "9102", CountryCode = "86", CityName = "Ningbo City" });
            Assert.Equal("Ningbo City", cityDAL.GetModel(9102).CityName);
            // Checking that 9101 kept its name shows the update's WHERE touched only 9102; the
            // same check after Delete does this for the delete.
            Assert.Equal("Hangzhou", cityDAL.GetModel(9101).CityName);
            cityDAL.Delete(9102);
            Assert.Null(cityDAL.GetModel(9102));
            Assert.NotNull(cityDAL.GetModel(9101));
        }

        [Fact]
        public void J02_DictionaryByParentCode()
        {
            string parent = Data.Unique("j02");
            Data.Sql("insert into T_Dict(DictCode,DictName,ParentCode) values (@c,@n,@p)", "@c", "A", "@n", "Design", "@p", parent);
            Data.Sql("insert into T_Dict(DictCode,DictName,ParentCode) values (@c,@n,@p)", "@c", "B", "@n", "Music", "@p", parent);
            // This row's parent differs only by the trailing x, so it must be left out. The test
            // sorts the names itself rather than rely on the DAL's order.
            Data.Sql("insert into T_Dict(DictCode,DictName,ParentCode) values (@c,@n,@p)", "@c", "C", "@n", "Other", "@p", parent + "x");

            DataTable dict = new Common.Dict().GetDictByParentCode(parent);

            Assert.Equal(new[] { "Design", "Music" }, Data.Column(dict, "DictName").OrderBy(n => n));
        }

        [Fact]
        public void J03_SiteFaq()
        {
            Common.FAQ faqDAL = new Common.FAQ();
            // Code 0301 is the FAQ's category, and its DictName Payments is what GetFAQList must
            // report as FAQCategoryName further down.
            Data.Sql("insert into T_Dict(DictCode,DictName,ParentCode) values (@c,@n,'01')", "@c", "0301", "@n", "Payments");
            string title = Data.Unique("How do I pay");
            faqDAL.Add(new WAModel.Common.FAQ { FAQCategory = "0301", FAQTitle = title, FAQAnswer = "By card.", OrderNumber = 5 });
            // The unique title is the only way to find the new FAQID, because Add's result is not
            // used here.
            int id = Convert.ToInt32(faqDAL.GetList("FAQTitle='" + title + "'").Tables[0].Rows[0]["FAQID"]);

            Assert.True(faqDAL.Exists(id));
            // GetMaxId answers one more than the highest FAQID. The FAQ just added is the newest,
            // so that is id + 1.
            Assert.Equal(id + 1, faqDAL.GetMaxId());
            WAModel.Common.FAQ faq = faqDAL.GetModel(id);
            Assert.Equal("By card.", faq.FAQAnswer);
            faq.FAQTitle = title + "?";
            faq.OrderNumber = 7;
            faqDAL.Update(faq);
            Assert.Equal(7, faqDAL.GetModel(id).OrderNumber);
            // A top of 1 with a FAQID filter must still return the updated title, not the old one.
            Assert.Equal(new[] { title + "?" }, Data.Column(faqDAL.GetList(1, "FAQID=" + id, "OrderNumber desc").Tables[0], "FAQTitle"));
            DataRow listed = faqDAL.GetFAQList().Rows.Cast<DataRow>().Single(r => Convert.ToInt32(r["FAQID"]) == id);
            Assert.Equal("Payments", listed["FAQCategoryName"]);

            faqDAL.Delete(id);
            Assert.False(faqDAL.Exists(id));
        }

        [Fact]
        public void J04_LocationLookup()
        {
            Common.Location locationDAL = new Common.Location();
            Data.City(9201, "Suzhou");
            Data.City(9202, "Suzhou Park");

            Assert.Equal("[\"Suzhou\",\"Suzhou Park\"]", locationDAL.GetLocationListJSon("uzho"));
            Assert.Equal("", locationDAL.GetLocationListJSon("Atlantis"));
            Assert.Equal("9201", locationDAL.GetCityIDByLocation("Suzhou"));
            Assert.Equal("", locationDAL.GetCityIDByLocation("Atlantis"));
            Assert.Equal("Suzhou Park", locationDAL.GetLocationByCityID("9202"));
            Assert.Equal(new[] { "9201", "9202" }, locationDAL.GetCityList("Suzhou"));
        }

        [Fact]
        public void J05_UserMoneyByType()
        {
            WAModel.Users.User user = Data.NewUser("j05", 120.5m);
            WAModel.Projects.Project project = Data.NewProject(user.UserID, "J05 project");
            Data.Back(project.ProjectID, user.UserID, 30m, "LOCKED");
            Data.Back(project.ProjectID, user.UserID, 20m, "LOCKED");
            Data.Back(project.ProjectID, user.UserID, 100m, "PAID");

            // The balance comes back exactly as seeded. Locked sums only the LOCKED backings, 30 +
            // 20 = 50, and the 100 PAID one is left out.
            Assert.Equal(120.5m, Common.UserMoney.GetAmountByMoneyType(user.UserID, MoneyType.Balance));
            Assert.Equal(50m, Common.UserMoney.GetAmountByMoneyType(user.UserID, MoneyType.Locked));
            // A user with no backings gets 0 rather than null or an exception.
            Assert.Equal(0m, Common.UserMoney.GetAmountByMoneyType(Data.NewUser("j05b").UserID, MoneyType.Locked));
        }

        [Fact]
        public void J06_StarringProjectsByEmail()
        {
            Management.Subscribe subscribeDAL = new Management.Subscribe();
            string email = Data.Unique("j06") + "@test.example";
            subscribeDAL.Add(new WAModel.Management.Subscribe { ProjectID = 601, Email = email, CreatedTime = Data.Now });
            subscribeDAL.Add(new WAModel.Management.Subscribe { ProjectID = 602, Email = email, CreatedTime = Data.Now });

            Assert.Equal(601, subscribeDAL.GetModel(email, 601).ProjectID);
            // CreatedTime must read back equal to the Data.Now that was written.
            Assert.Equal(Data.Now, subscribeDAL.GetModel(email, 601).CreatedTime);
            Assert.Equal(2, subscribeDAL.GetCountByUserEmail(email));

            // UpdateSubscribe replaces the email's whole set: 601 and 602 disappear and 603 and
            // 604 appear.
            subscribeDAL.UpdateSubscribe(new[] { "603", "604" }, email);
            Assert.Null(subscribeDAL.GetModel(email, 601));
            Assert.NotNull(subscribeDAL.GetModel(email, 604));
            Assert.Equal(new[] { "603", "604" }, Data.Column(subscribeDAL.GetList("Email='" + email + "'").Tables[0], "ProjectID").OrderBy(p => p));
            Assert.Equal(new[] { "604" }, Data.Column(subscribeDAL.GetList(1, "Email='" + email + "'", "ProjectID desc").Tables[0], "ProjectID"));
            subscribeDAL.Update(new WAModel.Management.Subscribe { ProjectID = 603, Email = email, CreatedTime = Data.Now.AddDays(1) });
            Assert.Equal(Data.Now.AddDays(1), subscribeDAL.GetModel(email, 603).CreatedTime);
            // Updating 603's time must leave 604's row as it was.
            Assert.NotEqual(Data.Now.AddDays(1), subscribeDAL.GetModel(email, 604).CreatedTime);
            subscribeDAL.Delete(email, 603);
            Assert.Null(subscribeDAL.GetModel(email, 603));
            Assert.Equal(1, subscribeDAL.GetCountByUserEmail(email));

            subscribeDAL.DeleteByEmail(email);
            Assert.Equal(0, subscribeDAL.GetCountByUserEmail(email));
        }

        [Fact]
        public void J07_EndingSoonReminders()
        {
            Management.Subscribe subscribeDAL = new Management.Subscribe();
            WAModel.Users.User owner = Data.NewUser("j07");
            string email = Data.Unique("j07") + "@test.example";
            List<int> ids = new List<int>();
            // The projects are due in -1, 47.5 and 49.5 hours, passed as fractions of a day; 47.5
            // becomes about 1.979 days.
            foreach (double hours in new[] { -1, 47.5, 49.5 })
            {
                ids.Add(Data.NewProject(owner.UserID, "J07 " + hours, dueDays: hours / 24).ProjectID);
                subscribeDAL.Add(new WAModel.Management.Subscribe { ProjectID = ids.Last(), Email = email, CreatedTime = Data.Now });
            }

            // Exactly one row for this email is expected. The project an hour past due and the one
            // 49.5 hours away both fall outside the reminder window, so only 47.5 hours remains.
            DataRow due = subscribeDAL.GetNoticeSubscribeList().Rows.Cast<DataRow>().Single(r => r["email"].ToString() == email);
            Assert.Equal("J07 47.5", due["ProjectName"]);

            // Marking the only due subscription as sent must drop the email from the list
            // altogether.
            subscribeDAL.UpdateSendStatus(ids[1], email);
            Assert.DoesNotContain(email, Data.Column(subscribeDAL.GetNoticeSubscribeList(), "email"));
        }

        [Fact]
        public void J08_Orders()
        {
            Payment.Order orderDAL = new Payment.Order();
            string orderNo = Data.Unique("J08");
            orderDAL.Add(new WAModel.Payment.Order
            {
                OrderNo = orderNo, UserID = 8, Amount = 88.5m, CreateDate = Data.Now, Status = WAModel.Payment.OrderStatus.UNPAID, SuccessDate = Data.Now
            });

            WAModel.Payment.Order order = orderDAL.GetModel(orderNo);
            Assert.Equal(88.5m, order.Amount);
            Assert.Equal(8, order.UserID);
            Assert.Equal(Data.Now, order.CreateDate);
            Assert.Equal(WAModel.Payment.OrderStatus.UNPAID, order.Status);

            order.Status = WAModel.Payment.OrderStatus.SUCCESS;
            order.SuccessDate = Data.Now.AddMinutes(5);
            orderDAL.Update(order);
            Assert.Equal(WAModel.Payment.OrderStatus.SUCCESS, orderDAL.GetModel(orderNo).Status);
            // The enum is stored by its name, so the raw column holds the text SUCCESS.
            Assert.Equal("SUCCESS", Data.Scalar("select Status from T_Order where OrderNo=@OrderNo", "@OrderNo", orderNo));
            Assert.Equal((Data.Now, Data.Now.AddMinutes(5)), (orderDAL.GetModel(orderNo).CreateDate, orderDAL.GetModel(orderNo).SuccessDate));

            string connectionString = DBHelper.connectionString;
            try
            {
                // With a pool of one connection, each GetModel can open only if the previous call
                // returned its connection. Otherwise SqlClient waits up to the 3-second timeout
                // and throws, so three calls in a row test that connections are released.
                DBHelper.connectionString = connectionString + ";Max Pool Size=1;Connect Timeout=3";
                for (int i = 0; i < 3; i++) Assert.Equal(orderNo, orderDAL.GetModel(orderNo).OrderNo);
            }
            finally
            {
                // Restoring the static string in finally keeps later tests on the normal pool even
                // when an assertion fails.
                DBHelper.connectionString = connectionString;
            }
        }

        [Fact]
        public void J09_OrderNumbersFromSequence()
        {
            Payment.Payment payment = new Payment.Payment();
            string sequence = Data.Unique("j09");

            // Each sequence name counts from 1 on its own, so the second call gives 2 and a new
            // name starts again at 1.
            Assert.Equal("1", payment.GenerateOrderID(sequence));
            Assert.Equal("2", payment.GenerateOrderID(sequence));
            Assert.Equal("1", payment.GenerateOrderID(sequence + "b"));
        }
    }
}
