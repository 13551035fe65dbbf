/*
 * Runs one pass through the data-access classes and prints what comes back at each step. It
 * registers a user, checks sign-in with the same email and password, and saves a project owned by
 * that user. It reads the project back by the id Add returned, stars it by email and counts the
 * stars, then saves an order under a generated order number and reads it back by that number. Each
 * step takes the id or key produced by the step before, so the calls must run in this order.
 */
using System;
using QuasaLia.TELLALOR.Management;
using QuasaLia.TELLALOR.Payment;
using QuasaLia.TELLALOR.Projects;
using QuasaLia.TELLALOR.Users;

namespace QuasaLia.TELLALOR.Example
{
    /// <summary>
    /// 示例:注册用户、登录校验、创建项目、收藏项目、生成订单
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            DateTime now = DateTime.Now;
            // Appending the tick count keeps the email and homepage address different on every
            // run, so a repeated run does not reuse an account made by an earlier one.
            string email = "backer" + now.Ticks + "@example.com";

            User userDAL = new User();
            WAModel.Users.User user = new WAModel.Users.User
            {
                Email = email, ContactEmail = email, Password = "secret", Photo = "", PersonalIntroduce = "",
                HomepageAddress = "backer" + now.Ticks, Address = "", NickName = "Backer " + now.Ticks, RegisterTime = now,
                RealName = "", AlipayAccountNumber = "", IDNumber = "", SinaWeiboShow = "", Balance = 0m
            };
            // The id returned by Add is written back onto the model because the project and the
            // order below are owned through it.
            user.UserID = userDAL.Add(user);
            Console.WriteLine("new user id: {0}", user.UserID);
            Console.WriteLine("sign-in check: {0}", userDAL.ValidUser(email, "secret"));

            Project projectDAL = new Project();
            WAModel.Projects.Project project = new WAModel.Projects.Project
            {
                UserID = user.UserID, ProjectName = "Solar lamps", Description = "Lamps for a village school", ProjectPhoto = "",
                CategoryID = "1", CategoryDesc = "Technology", CityCode = "1", Status = "RUNNING", Goal = 5000m,
                DueDate = now.AddDays(30), VideoCode = "", DetailDesc = "", BackEmail = "", CancelEmail = "", ADContent = "",
                ADPhoto = "", Editor = "", CreationCode = "", CreateTime = now
            };
            int projectId = projectDAL.Add(project);
            // Reading the row back shows the stored values, not the ones set in memory above.
            WAModel.Projects.Project saved = projectDAL.GetModel(projectId);
            Console.WriteLine("project {0}: {1}, goal {2}, due {3:yyyy-MM-dd}", saved.ProjectID, saved.ProjectName, saved.Goal, saved.DueDate);

            Subscribe subscribeDAL = new Subscribe();
            // The star is keyed by project id and email, and the count below looks it up by that
            // same email.
            subscribeDAL.Add(new WAModel.Management.Subscribe { ProjectID = projectId, Email = email, CreatedTime = now });
            Console.WriteLine("stars: {0}", subscribeDAL.GetCountByUserEmail(email));

            string orderNo = new Payment.Payment().GenerateOrderID("Order");
            Order orderDAL = new Order();
            orderDAL.Add(new WAModel.Payment.Order
            {
                OrderNo = orderNo, UserID = user.UserID, Amount = 50m, CreateDate = now, Status = WAModel.Payment.OrderStatus.UNPAID, SuccessDate = now
            });
            // An order is fetched by its text order number, not by a numeric id.
            WAModel.Payment.Order order = orderDAL.GetModel(orderNo);
            Console.WriteLine("order {0}: user {1}, amount {2}, {3}", order.OrderNo, order.UserID, order.Amount, order.Status);
        }
    }
}
