/*
 * Maps rows of the T_User table to and from WAModel user objects, and answers existence and login
 * checks against that table. Every query goes through DBHelper. The lookups read only the first
 * row of the first returned table, convert each column by hand, and return null when there is no
 * row. Flag columns count as set when they read "1" or any casing of "true", and empty text leaves
 * the model's default in place. GetUserInfoByAddress builds a text filter and sends it through
 * GetList, GetTargetMessageUser passes its table to DataTableToList, and the other methods each
 * build their own parameterized statement.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
namespace QuasaLia.TELLALOR.Users
{
    /// <summary>
    /// 数据访问类:T_User
    /// </summary>
    public class User
    {
        /// <summary>
        /// 获取用户信息
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public WAModel.Users.User GetUserInfoByAddress(string address)
        {
            // The address is wrapped in single quotes and every embedded quote is doubled, so
            // O'Neil becomes 'O''Neil' inside the filter text handed to GetList. A null address is
            // treated as an empty one rather than throwing on Replace.
            DataSet ds = this.GetList("HomepageAddress = '" + (address ?? string.Empty).Replace("'", "''") + "'");
            // Only the first row is mapped, even when several users share the address. GetList
            // applies no ordering here, so which row comes first is left to the database.
            if (ds.Tables[0].Rows.Count > 0)
            {
                QuasaLia.WAModel.Users.User model = new QuasaLia.WAModel.Users.User();

                // A DBNull cell turns into "" through ToString, so the parse runs only for a real
                // value and a null id leaves the model's default.
                if (ds.Tables[0].Rows[0]["UserID"].ToString() != "")
                {
                    model.UserID = int.Parse(ds.Tables[0].Rows[0]["UserID"].ToString());
                }
                model.Email = ds.Tables[0].Rows[0]["Email"].ToString();
                model.ContactEmail = ds.Tables[0].Rows[0]["ContactEmail"].ToString();
                model.Password = ds.Tables[0].Rows[0]["Password"].ToString();
                model.Photo = ds.Tables[0].Rows[0]["Photo"].ToString();
                model.PersonalIntroduce = ds.Tables[0].Rows[0]["PersonalIntroduce"].ToString();
                model.HomepageAddress = ds.Tables[0].Rows[0]["HomepageAddress"].ToString();
                model.Address = ds.Tables[0].Rows[0]["Address"].ToString();
                model.NickName = ds.Tables[0].Rows[0]["NickName"].ToString();
                // An empty cell skips DateTime.Parse, so a NULL RegisterTime leaves the model's
                // default time instead of throwing.
                if (ds.Tables[0].Rows[0]["RegisterTime"].ToString() != "")
                {
                    model.RegisterTime = DateTime.Parse(ds.Tables[0].Rows[0]["RegisterTime"].ToString());
                }
                model.RealName = ds.Tables[0].Rows[0]["RealName"].ToString();
                model.AlipayAccountNumber = ds.Tables[0].Rows[0]["AlipayAccountNumber"].ToString();
                model.IDNumber = ds.Tables[0].Rows[0]["IDNumber"].ToString();
                // Each flag follows the same three-way rule. Empty text leaves the property
                // untouched, "1" or any casing of "true" sets it true, and anything else, such as
                // "0" or "False", sets it false. MessageStatus, CommentStataus, Authenticated and
                // QuasaLia below repeat this rule.
                if (ds.Tables[0].Rows[0]["ADReceiver"].ToString() != "")
                {
                    if ((ds.Tables[0].Rows[0]["ADReceiver"].ToString() == "1") || (ds.Tables[0].Rows[0]["ADReceiver"].ToString().ToLower() == "true"))
                    {
                        model.ADReceiver = true;
                    }
                    else
                    {
                        model.ADReceiver = false;
                    }
                }
                if (ds.Tables[0].Rows[0]["MessageStatus"].ToString() != "")
                {
                    if ((ds.Tables[0].Rows[0]["MessageStatus"].ToString() == "1") || (ds.Tables[0].Rows[0]["MessageStatus"].ToString().ToLower() == "true"))
                    {
                        model.MessageStatus = true;
                    }
                    else
                    {
                        model.MessageStatus = false;
                    }
                }
                if (ds.Tables[0].Rows[0]["CommentStataus"].ToString() != "")
                {
                    if ((ds.Tables[0].Rows[0]["CommentStataus"].ToString() == "1") || (ds.Tables[0].Rows[0]["CommentStataus"].ToString().ToLower() == "true"))
                    {
                        model.CommentStataus = true;
                    }
                    else
                    {
                        model.CommentStataus = false;
                    }
                }
                if (ds.Tables[0].Rows[0]["Authenticated"].ToString() != "")
                {
                    if ((ds.Tables[0].Rows[0]["Authenticated"].ToString() == "1") || (ds.Tables[0].Rows[0]["Authenticated"].ToString().ToLower() == "true"))
                    {
                        model.Authenticated = true;
                    }
                    else
                    {
                        model.Authenticated = false;
                    }
                }
                if (ds.Tables[0].Rows[0]["QuasaLia"].ToString() != "")
                {
                    if ((ds.Tables[0].Rows[0]["QuasaLia"].ToString() == "1") || (ds.Tables[0].Rows[0]["QuasaLia"].ToString().ToLower() == "true"))
                    {
                        model.QuasaLia = true;
                    }
                    else
                    {
                        model.QuasaLia = false;
                    }
                }

                model.SinaWeiboShow = ds.Tables[0].Rows[0]["SinaWeiboShow"].ToString();

                // Balance is parsed straight from the cell's text, so a stored 12.50 becomes
                // 12.50m. No empty check comes before it on this path.
                model.Balance = decimal.Parse(ds.Tables[0].Rows[0]["Balance"].ToString());

                // Unlike the hand-written flag checks above, this flag passes the raw cell object
                // to WACommon.ObjectConverter.ToBoolean.
                model.HomepageAddressEdited = global::WACommon.ObjectConverter.ToBoolean(ds.Tables[0].Rows[0]["HomepageAddressEdited"]);
                return model;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the other party in the user's conversation on a project, mapped from T_User
        /// through DataTableToList, or null when no such user is found.
        /// </summary>
        public QuasaLia.WAModel.Users.User GetTargetMessageUser(int userId, int projectId)
        {
            StringBuilder strSql = new StringBuilder();
            // The outer select * returns every T_User column, and DataTableToList then reads those
            // columns by name. If the inner query yields no row or a NULL id, the equality matches
            // nothing and the table comes back empty.
            strSql.Append("select * from T_User where UserId=(");
            // The CASE picks the counterpart. If the project's owner is not the caller, the owner
            // is the target. Otherwise the target is the other end of the message. For example,
            // caller 5 on project 9 owned by 7 gives 7, and caller 5 owning the project with a
            // message From 5 To 8 gives 8. Because top 1 has no ORDER BY, the database decides
            // which message row is used.
            strSql.Append("\tselect top 1 case when project.UserId <> @UserId then project.UserId ");
            strSql.Append("\t\t\t\t when project.UserId=@UserId and @UserId = a.[To] then a.[From]");
            strSql.Append("\t\t\t\t when project.UserId=@UserId and @UserId = a.[From] then a.[To] end as TargetUserId");
            // Only messages in the given project where the caller is either the recipient or the
            // sender are considered.
            strSql.Append("\t from ( select * from T_Message where (ProjectId = @ProjectId and [To]=@UserId) or (ProjectId = @ProjectId and [From] = @UserId)");
            // Because the join is a left outer join, a message whose project row is missing keeps
            // project.UserId NULL. No WHEN branch then matches, and the CASE yields NULL.
            strSql.Append(" ) a left outer join T_Project project on ");
            strSql.Append(" a.ProjectId = project.ProjectId)");
            SqlParameter[] parameters ={
				new SqlParameter("@UserId",userId),
                new SqlParameter("@ProjectId",projectId)
            };

            // Only the first table of the returned DataSet is passed on.
            DataTable dt = DBHelper.Query(strSql.ToString(), parameters).Tables[0];
            return DataTableToList(dt);
        }

        /// <summary>
        /// Despite its name, this method builds a single model from the first row of the table, or
        /// returns null for an empty table. It reads Status and HomepageAddressEdited but not
        /// Balance, so Balance keeps its default on this path. The model is allocated before the
        /// row check and simply dropped when the table is empty.
        /// </summary>
        public QuasaLia.WAModel.Users.User DataTableToList(DataTable dt)
        {
            QuasaLia.WAModel.Users.User model = new QuasaLia.WAModel.Users.User();
            if (dt.Rows.Count > 0)
            {

                // The same empty-text guard as elsewhere applies: a NULL UserID leaves the default
                // instead of making int.Parse throw.
                if (dt.Rows[0]["UserID"].ToString() != "")
                {
                    model.UserID = int.Parse(dt.Rows[0]["UserID"].ToString());
                }
                model.Email = dt.Rows[0]["Email"].ToString();
                model.ContactEmail = dt.Rows[0]["ContactEmail"].ToString();
                model.Password = dt.Rows[0]["Password"].ToString();
                model.Photo = dt.Rows[0]["Photo"].ToString();
                model.PersonalIntroduce = dt.Rows[0]["PersonalIntroduce"].ToString();
                model.HomepageAddress = dt.Rows[0]["HomepageAddress"].ToString();
                model.Address = dt.Rows[0]["Address"].ToString();
                model.NickName = dt.Rows[0]["NickName"].ToString();
                if (dt.Rows[0]["RegisterTime"].ToString() != "")
                {
                    model.RegisterTime = DateTime.Parse(dt.Rows[0]["RegisterTime"].ToString());
                }
                model.RealName = dt.Rows[0]["RealName"].ToString();
                model.AlipayAccountNumber = dt.Rows[0]["AlipayAccountNumber"].ToString();
                model.IDNumber = dt.Rows[0]["IDNumber"].ToString();
                // The flags use the three-way rule: empty leaves the default, "1" or "true" in any
                // case sets true, and any other text sets false.
                if (dt.Rows[0]["ADReceiver"].ToString() != "")
                {
                    if ((dt.Rows[0]["ADReceiver"].ToString() == "1") || (dt.Rows[0]["ADReceiver"].ToString().ToLower() == "true"))
                    {
                        model.ADReceiver = true;
                    }
                    else
                    {
                        model.ADReceiver = false;
                    }
                }
                if (dt.Rows[0]["MessageStatus"].ToString() != "")
                {
                    if ((dt.Rows[0]["MessageStatus"].ToString() == "1") || (dt.Rows[0]["MessageStatus"].ToString().ToLower() == "true"))
                    {
                        model.MessageStatus = true;
                    }
                    else
                    {
                        model.MessageStatus = false;
                    }
                }
                if (dt.Rows[0]["CommentStataus"].ToString() != "")
                {
                    if ((dt.Rows[0]["CommentStataus"].ToString() == "1") || (dt.Rows[0]["CommentStataus"].ToString().ToLower() == "true"))
                    {
                        model.CommentStataus = true;
                    }
                    else
                    {
                        model.CommentStataus = false;
                    }
                }
                if (dt.Rows[0]["Authenticated"].ToString() != "")
                {
                    if ((dt.Rows[0]["Authenticated"].ToString() == "1") || (dt.Rows[0]["Authenticated"].ToString().ToLower() == "true"))
                    {
                        model.Authenticated = true;
                    }
                    else
                    {
                        model.Authenticated = false;
                    }
                }
                if (dt.Rows[0]["QuasaLia"].ToString() != "")
                {
                    if ((dt.Rows[0]["QuasaLia"].ToString() == "1") || (dt.Rows[0]["QuasaLia"].ToString().ToLower() == "true"))
                    {
                        model.QuasaLia = true;
                    }
                    else
                    {
                        model.QuasaLia = false;
                    }
                }

                // Status is copied here, unlike in GetUserInfoByAddress and GetUserByEmail, where
                // the model's Status stays at its default.
                model.SinaWeiboShow = dt.Rows[0]["SinaWeiboShow"].ToString();
                model.Status = dt.Rows[0]["Status"].ToString();

                model.HomepageAddressEdited = global::WACommon.ObjectConverter.ToBoolean(dt.Rows[0]["HomepageAddressEdited"]);
                return model;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Reports whether any row carries this exact nickname. The comparison is done by the
        /// database, and any count above zero, duplicates included, gives true.
        /// </summary>
        public bool NickNameExist(string nickName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(*) from T_User where NickName=@NickName");
            SqlParameter[] parameters ={
					new SqlParameter("@NickName", SqlDbType.VarChar,100)			};
            parameters[0].Value = nickName;
            // The scalar count is converted with Convert.ToInt32, so a count of 3 gives 3 and the
            // method returns true.
            int result = Convert.ToInt32(DBHelper.GetSingle(strSql.ToString(), parameters));
            if (result > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Works like NickNameExist but on Email: any matching row, however many, gives true.
        /// </summary>
        public bool EmailExist(string email)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(*) from T_User where Email=@Email");
            SqlParameter[] parameters ={
					new SqlParameter("@Email", SqlDbType.VarChar,100)			};
            parameters[0].Value = email;
            int result = Convert.ToInt32(DBHelper.GetSingle(strSql.ToString(), parameters));
            if (result > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Looks up a user by email and returns null when no row matches. The column list leaves
        /// out Status and HomepageAddressEdited, so those properties keep their defaults on the
        /// returned model.
        /// </summary>
        public QuasaLia.WAModel.Users.User GetUserByEmail(string email)
        {
            StringBuilder strSql = new StringBuilder();
            // top 1 limits the result to a single row when several users share an email. With no
            // ORDER BY, which of them is returned is up to the database.
            strSql.Append("select  top 1 UserID,Email,ContactEmail,Password,Photo,PersonalIntroduce,HomepageAddress,Address,NickName,RegisterTime,RealName,AlipayAccountNumber,IDNumber,ADReceiver,MessageStatus,CommentStataus,Authenticated,QuasaLia,SinaWeiboShow, Balance from T_User ");
            strSql.Append(" where Email=@Email ");
            SqlParameter[] parameters = {
					new SqlParameter("@Email", SqlDbType.VarChar,100)			};
            parameters[0].Value = email;

            QuasaLia.WAModel.Users.User model = new QuasaLia.WAModel.Users.User();
            DataSet ds = DBHelper.Query(strSql.ToString(), parameters);
            if (ds.Tables[0].Rows.Count > 0)
            {
                // The UserID, RegisterTime and flag handling below matches GetModel. Empty text
                // always leaves the default untouched.
                if (ds.Tables[0].Rows[0]["UserID"].ToString() != "")
                {
                    model.UserID = int.Parse(ds.Tables[0].Rows[0]["UserID"].ToString());
                }
                model.Email = ds.Tables[0].Rows[0]["Email"].ToString();
                model.ContactEmail = ds.Tables[0].Rows[0]["ContactEmail"].ToString();
                model.Password = ds.Tables[0].Rows[0]["Password"].ToString();
                model.Photo = ds.Tables[0].Rows[0]["Photo"].ToString();
                model.PersonalIntroduce = ds.Tables[0].Rows[0]["PersonalIntroduce"].ToString();
                model.HomepageAddress = ds.Tables[0].Rows[0]["HomepageAddress"].ToString();
                model.Address = ds.Tables[0].Rows[0]["Address"].ToString();
                model.NickName = ds.Tables[0].Rows[0]["NickName"].ToString();
                if (ds.Tables[0].Rows[0]["RegisterTime"].ToString() != "")
                {
                    model.RegisterTime = DateTime.Parse(ds.Tables[0].Rows[0]["RegisterTime"].ToString());
                }
                model.RealName = ds.Tables[0].Rows[0]["RealName"].ToString();
                model.AlipayAccountNumber = ds.Tables[0].Rows[0]["AlipayAccountNumber"].ToString();
                model.IDNumber = ds.Tables[0].Rows[0]["IDNumber"].ToString();
                if (ds.Tables[0].Rows[0]["ADReceiver"].ToString() != "")
                {
                    if ((ds.Tables[0].Rows[0]["ADReceiver"].ToString() == "1") || (ds.Tables[0].Rows[0]["ADReceiver"].ToString().ToLower() == "true"))
                    {
                        model.ADReceiver = true;
                    }
                    else
                    {
                        model.ADReceiver = false;
                    }
                }
                if (ds.Tables[0].Rows[0]["MessageStatus"].ToString() != "")
                {
                    if ((ds.Tables[0].Rows[0]["MessageStatus"].ToString() == "1") || (ds.Tables[0].Rows[0]["MessageStatus"].ToString().ToLower() == "true"))
                    {
                        model.MessageStatus = true;
                    }
                    else
                    {
                        model.MessageStatus = false;
                    }
                }
                if (ds.Tables[0].Rows[0]["CommentStataus"].ToString() != "")
                {
                    if ((ds.Tables[0].Rows[0]["CommentStataus"].ToString() == "1") || (ds.Tables[0].Rows[0]["CommentStataus"].ToString().ToLower() == "true"))
                    {
                        model.CommentStataus = true;
                    }
                    else
                    {
                        model.CommentStataus = false;
                    }
                }
                if (ds.Tables[0].Rows[0]["Authenticated"].ToString() != "")
                {
                    if ((ds.Tables[0].Rows[0]["Authenticated"].ToString() == "1") || (ds.Tables[0].Rows[0]["Authenticated"].ToString().ToLower() == "true"))
                    {
                        model.Authenticated = true;
                    }
                    else
                    {
                        model.Authenticated = false;
                    }
                }
                if (ds.Tables[0].Rows[0]["QuasaLia"].ToString() != "")
                {
                    if ((ds.Tables[0].Rows[0]["QuasaLia"].ToString() == "1") || (ds.Tables[0].Rows[0]["QuasaLia"].ToString().ToLower() == "true"))
                    {
                        model.QuasaLia = true;
                    }
                    else
                    {
                        model.QuasaLia = false;
                    }
                }

                model.SinaWeiboShow = ds.Tables[0].Rows[0]["SinaWeiboShow"].ToString();
                // Balance is parsed from its text with no empty check on this path, so it expects
                // the column to hold a value.
                model.Balance = decimal.Parse(ds.Tables[0].Rows[0]["Balance"].ToString());

                return model;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns a code rather than a bool. It returns 1 when the lookup yields no value, 2 when
        /// the stored password text differs from pwd, and 3 when they are equal. For example, a
        /// known email with the wrong password returns 2. Callers must compare against these
        /// numbers.
        /// </summary>
        public int ValidUser(string email, string pwd)
        {
            string sql = "select password from t_user where email=@email";
            SqlParameter[] paras = {
                                       new SqlParameter("email", email)
                                   };
            // The first column of the first row is the stored password. The code below treats a
            // null result as meaning no row matched the email.
            object objPwd = DBHelper.GetSingle(sql, paras);
            //email do not exist
            if (objPwd == null)
            {
                return 1;
            }

            //pwd does not match
            if (objPwd.ToString() != pwd)
            {
                return 2;
            }

            return 3;
        }

        /// <summary>
        /// Clears the stored photo by writing an empty string rather than NULL. The method reports
        /// nothing, so an unknown userId simply changes no rows.
        /// </summary>
        public void DeletePhoto(int userId)
        {
            string sql = "update T_User set Photo='' where UserId=@UserId";
            SqlParameter[] paras ={ new SqlParameter("@UserId", userId) };

            DBHelper.ExecuteSql(sql, paras);
        }

        /// <summary>
        /// Returns the NickName of the user whose HomepageAddress matches, or an empty string when
        /// the lookup yields null. If several rows match, the scalar comes from whichever row the
        /// database returns first.
        /// </summary>
        public string GetUserNameByHomepageAddress(string address)
        {
            string sql = "select NickName from T_User where HomepageAddress=@HomepageAddress";
            SqlParameter[] paras ={ new SqlParameter("@HomepageAddress", address) };
            object objNickName = DBHelper.GetSingle(sql, paras);
            if (objNickName != null)
            {
                return objNickName.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// The class keeps no fields, so every instance behaves the same and needs no setup before
        /// its methods are called.
        /// </summary>
        public User()
        { }

        #region  BasicMethod


        /// <summary>
        /// 得到最大ID
        /// </summary>
        public int GetMaxId()
        {
            // The highest id is computed by DBHelper.GetMaxID from the UserID column of T_User.
            return DBHelper.GetMaxID("UserID", "T_User");
        }

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public bool Exists(int UserID)
        {
            // count(1) for the given id is handed to DBHelper.Exists, which turns the count into
            // the boolean result.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(1) from T_User");
            strSql.Append(" where UserID=@UserID ");
            SqlParameter[] parameters = {
					new SqlParameter("@UserID", SqlDbType.Int,4)			};
            parameters[0].Value = UserID;

            return DBHelper.Exists(strSql.ToString(), parameters);
        }


        /// <summary>
        /// 增加一条数据
        /// </summary>
        public int Add(QuasaLia.WAModel.Users.User model)
        {
            // Inserts a user and returns the new id, or 0 when the batch yields no scalar. UserID
            // is not supplied, and Status and HomepageAddressEdited are not written here, so the
            // database supplies those values.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into T_User(");
            strSql.Append("Email,ContactEmail,Password,Photo,PersonalIntroduce,HomepageAddress,Address,NickName,RegisterTime,RealName,AlipayAccountNumber,IDNumber,ADReceiver,MessageStatus,CommentStataus,Authenticated,QuasaLia,SinaWeiboShow,Balance)");
            strSql.Append(" values (");
            strSql.Append("@Email,@ContactEmail,@Password,@Photo,@PersonalIntroduce,@HomepageAddress,@Address,@NickName,@RegisterTime,@RealName,@AlipayAccountNumber,@IDNumber,@ADReceiver,@MessageStatus,@CommentStataus,@Authenticated,@QuasaLia,@SinaWeiboShow,@Balance)");
            // The trailing select makes the same batch return the identity value from the insert.
            // GetSingle below reads that value as the method's result.
            strSql.Append(";select @@IDENTITY");
            // The position of each parameter in this array must match the index used in the
            // assignments below. Adding a column means changing the column list, the values list,
            // this array and the indices together.
            SqlParameter[] parameters = {
					new SqlParameter("@Email", SqlDbType.NVarChar,100),
					new SqlParameter("@ContactEmail", SqlDbType.NVarChar,100),
					new SqlParameter("@Password", SqlDbType.NVarChar,100),
					new SqlParameter("@Photo", SqlDbType.NVarChar,100),
					new SqlParameter("@PersonalIntroduce", SqlDbType.NVarChar,2000),
					new SqlParameter("@HomepageAddress", SqlDbType.NVarChar,200),
					new SqlParameter("@Address", SqlDbType.NVarChar,1000),
					new SqlParameter("@NickName", SqlDbType.NVarChar,100),
					new SqlParameter("@RegisterTime", SqlDbType.DateTime),
					new SqlParameter("@RealName", SqlDbType.NVarChar,100),
					new SqlParameter("@AlipayAccountNumber", SqlDbType.NVarChar,100),
					new SqlParameter("@IDNumber", SqlDbType.NVarChar,20),
					new SqlParameter("@ADReceiver", SqlDbType.Bit,1),
					new SqlParameter("@MessageStatus", SqlDbType.Bit,1),
					new SqlParameter("@CommentStataus", SqlDbType.Bit,1),
					new SqlParameter("@Authenticated", SqlDbType.Bit,1),
					new SqlParameter("@QuasaLia", SqlDbType.Bit,1),
					new SqlParameter("@SinaWeiboShow", SqlDbType.VarChar,2000),
                    new SqlParameter("@Balance",SqlDbType.Decimal,9)           
                    };
            parameters[0].Value = model.Email;
            parameters[1].Value = model.ContactEmail;
            parameters[2].Value = model.Password;
            parameters[3].Value = model.Photo;
            parameters[4].Value = model.PersonalIntroduce;
            parameters[5].Value = model.HomepageAddress;
            parameters[6].Value = model.Address;
            parameters[7].Value = model.NickName;
            parameters[8].Value = model.RegisterTime;
            parameters[9].Value = model.RealName;
            parameters[10].Value = model.AlipayAccountNumber;
            parameters[11].Value = model.IDNumber;
            parameters[12].Value = model.ADReceiver;
            parameters[13].Value = model.MessageStatus;
            parameters[14].Value = model.CommentStataus;
            parameters[15].Value = model.Authenticated;
            parameters[16].Value = model.QuasaLia;
            parameters[17].Value = model.SinaWeiboShow;
            parameters[18].Value = model.Balance;
            object obj = DBHelper.GetSingle(strSql.ToString(), parameters);

            // A null scalar is mapped to 0. Callers can read 0 as "no id returned", since any
            // returned id reaches the Convert.ToInt32 branch.
            if (obj == null)
            {
                return 0;
            }
            else
            {
                // @@IDENTITY comes back as a numeric value, so Convert.ToInt32 narrows it, for
                // example 42m to 42.
                return Convert.ToInt32(obj);
            }
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public void Update(QuasaLia.WAModel.Users.User model)
        {
            // Overwrites every listed column of the row with this UserID, including Password,
            // Balance, Status and HomepageAddressEdited. Callers should therefore pass a fully
            // loaded model such as one from GetModel. A model from GetUserByEmail carries default
            // Status and HomepageAddressEdited values, and those defaults would be written back.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update T_User set ");
            strSql.Append("Email=@Email,");
            strSql.Append("ContactEmail=@ContactEmail,");
            strSql.Append("Password=@Password,");
            strSql.Append("Photo=@Photo,");
            strSql.Append("PersonalIntroduce=@PersonalIntroduce,");
            strSql.Append("HomepageAddress=@HomepageAddress,");
            strSql.Append("Address=@Address,");
            strSql.Append("NickName=@NickName,");
            strSql.Append("RegisterTime=@RegisterTime,");
            strSql.Append("RealName=@RealName,");
            strSql.Append("AlipayAccountNumber=@AlipayAccountNumber,");
            strSql.Append("IDNumber=@IDNumber,");
            strSql.Append("ADReceiver=@ADReceiver,");
            strSql.Append("MessageStatus=@MessageStatus,");
            strSql.Append("CommentStataus=@CommentStataus,");
            strSql.Append("Authenticated=@Authenticated,");
            strSql.Append("QuasaLia=@QuasaLia,");
            strSql.Append("SinaWeiboShow=@SinaWeiboShow,");
            strSql.Append("Balance=@Balance,");
            strSql.Append("Status=@Status,");
            strSql.Append("HomepageAddressEdited=@HomepageAddressEdited");
            strSql.Append(" where UserID=@UserID ");
            // @UserID comes first here, so every later index is one higher than the matching index
            // in Add. Keep this order in step with the assignments.
            SqlParameter[] parameters = {
					new SqlParameter("@UserID", SqlDbType.Int,4),
					new SqlParameter("@Email", SqlDbType.NVarChar,100),
					new SqlParameter("@ContactEmail", SqlDbType.NVarChar,100),
					new SqlParameter("@Password", SqlDbType.NVarChar,100),
					new SqlParameter("@Photo", SqlDbType.NVarChar,100),
					new SqlParameter("@PersonalIntroduce", SqlDbType.NVarChar,2000),
					new SqlParameter("@HomepageAddress", SqlDbType.NVarChar,200),
					new SqlParameter("@Address", SqlDbType.NVarChar,1000),
					new SqlParameter("@NickName", SqlDbType.NVarChar,100),
					new SqlParameter("@RegisterTime", SqlDbType.DateTime),
					new SqlParameter("@RealName", SqlDbType.NVarChar,100),
					new SqlParameter("@AlipayAccountNumber", SqlDbType.NVarChar,100),
					new SqlParameter("@IDNumber", SqlDbType.NVarChar,20),
					new SqlParameter("@ADReceiver", SqlDbType.Bit,1),
					new SqlParameter("@MessageStatus", SqlDbType.Bit,1),
					new SqlParameter("@CommentStataus", SqlDbType.Bit,1),
					new SqlParameter("@Authenticated", SqlDbType.Bit,1),
					new SqlParameter("@QuasaLia", SqlDbType.Bit,1),
					new SqlParameter("@SinaWeiboShow", SqlDbType.VarChar,2000),
                    new SqlParameter("@Balance",SqlDbType.Decimal,9),
                    new SqlParameter("@Status", SqlDbType.NVarChar,100),
                    new SqlParameter("@HomepageAddressEdited",SqlDbType.Bit,1)                
                    };
            // UserID fills the WHERE clause. A model whose id matches no row updates nothing, and
            // no error is raised by this method.
            parameters[0].Value = model.UserID;
            parameters[1].Value = model.Email;
            parameters[2].Value = model.ContactEmail;
            parameters[3].Value = model.Password;
            parameters[4].Value = model.Photo;
            parameters[5].Value = model.PersonalIntroduce;
            parameters[6].Value = model.HomepageAddress;
            parameters[7].Value = model.Address;
            parameters[8].Value = model.NickName;
            parameters[9].Value = model.RegisterTime;
            parameters[10].Value = model.RealName;
            parameters[11].Value = model.AlipayAccountNumber;
            parameters[12].Value = model.IDNumber;
            parameters[13].Value = model.ADReceiver;
            parameters[14].Value = model.MessageStatus;
            parameters[15].Value = model.CommentStataus;
            parameters[16].Value = model.Authenticated;
            parameters[17].Value = model.QuasaLia;
            parameters[18].Value = model.SinaWeiboShow;
            parameters[19].Value = model.Balance;
            parameters[20].Value = model.Status;
            parameters[21].Value = model.HomepageAddressEdited;
            DBHelper.ExecuteSql(strSql.ToString(), parameters);
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public void Delete(int UserID)
        {

            // Removes the row with this id. There is no existence check first, so an unknown id
            // simply deletes nothing.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from T_User ");
            strSql.Append(" where UserID=@UserID ");
            SqlParameter[] parameters = {
					new SqlParameter("@UserID", SqlDbType.Int,4)			};
            parameters[0].Value = UserID;

            DBHelper.ExecuteSql(strSql.ToString(), parameters);
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public QuasaLia.WAModel.Users.User GetModel(int UserID)
        {

            // This is the fullest single-user read. It selects Status and HomepageAddressEdited,
            // and it is the only path that guards Balance against an empty cell.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select  top 1 UserID,Email,ContactEmail,Password,Photo,PersonalIntroduce,HomepageAddress,Address,NickName,RegisterTime,RealName,AlipayAccountNumber,IDNumber,ADReceiver,MessageStatus,CommentStataus,Authenticated,QuasaLia,SinaWeiboShow,Balance, Status,HomepageAddressEdited from T_User ");
            strSql.Append(" where UserID=@UserID ");
            SqlParameter[] parameters = {
					new SqlParameter("@UserID", SqlDbType.Int,4)			};
            parameters[0].Value = UserID;

            // The model is created before the query runs. It is returned only when a row exists;
            // otherwise the method returns null.
            QuasaLia.WAModel.Users.User model = new QuasaLia.WAModel.Users.User();
            DataSet ds = DBHelper.Query(strSql.ToString(), parameters);
            if (ds.Tables[0].Rows.Count > 0)
            {
                if (ds.Tables[0].Rows[0]["UserID"].ToString() != "")
                {
                    model.UserID = int.Parse(ds.Tables[0].Rows[0]["UserID"].ToString());
                }
                model.Email = ds.Tables[0].Rows[0]["Email"].ToString();
                model.ContactEmail = ds.Tables[0].Rows[0]["ContactEmail"].ToString();
                model.Password = ds.Tables[0].Rows[0]["Password"].ToString();
                model.Photo = ds.Tables[0].Rows[0]["Photo"].ToString();
                model.PersonalIntroduce = ds.Tables[0].Rows[0]["PersonalIntroduce"].ToString();
                model.HomepageAddress = ds.Tables[0].Rows[0]["HomepageAddress"].ToString();
                model.Address = ds.Tables[0].Rows[0]["Address"].ToString();
                model.NickName = ds.Tables[0].Rows[0]["NickName"].ToString();
                if (ds.Tables[0].Rows[0]["RegisterTime"].ToString() != "")
                {
                    model.RegisterTime = DateTime.Parse(ds.Tables[0].Rows[0]["RegisterTime"].ToString());
                }
                model.RealName = ds.Tables[0].Rows[0]["RealName"].ToString();
                model.AlipayAccountNumber = ds.Tables[0].Rows[0]["AlipayAccountNumber"].ToString();
                model.IDNumber = ds.Tables[0].Rows[0]["IDNumber"].ToString();
                if (ds.Tables[0].Rows[0]["ADReceiver"].ToString() != "")
                {
                    if ((ds.Tables[0].Rows[0]["ADReceiver"].ToString() == "1") || (ds.Tables[0].Rows[0]["ADReceiver"].ToString().ToLower() == "true"))
                    {
                        model.ADReceiver = true;
                    }
                    else
                    {
                        model.ADReceiver = false;
                    }
                }
                if (ds.Tables[0].Rows[0]["MessageStatus"].ToString() != "")
                {
                    if ((ds.Tables[0].Rows[0]["MessageStatus"].ToString() == "1") || (ds.Tables[0].Rows[0]["MessageStatus"].ToString().ToLower() == "true"))
                    {
                        model.MessageStatus = true;
                    }
                    else
                    {
                        model.MessageStatus = false;
                    }
                }
                if (ds.Tables[0].Rows[0]["CommentStataus"].ToString() != "")
                {
                    if ((ds.Tables[0].Rows[0]["CommentStataus"].ToString() == "1") || (ds.Tables[0].Rows[0]["CommentStataus"].ToString().ToLower() == "true"))
                    {
                        model.CommentStataus = true;
                    }
                    else
                    {
                        model.CommentStataus = false;
                    }
                }
                if (ds.Tables[0].Rows[0]["Authenticated"].ToString() != "")
                {
                    if ((ds.Tables[0].Rows[0]["Authenticated"].ToString() == "1") || (ds.Tables[0].Rows[0]["Authenticated"].ToString().ToLower() == "true"))
                    {
                        model.Authenticated = true;
                    }
                    else
                    {
                        model.Authenticated = false;
                    }
                }
                if (ds.Tables[0].Rows[0]["QuasaLia"].ToString() != "")
                {
                    if ((ds.Tables[0].Rows[0]["QuasaLia"].ToString() == "1") || (ds.Tables[0].Rows[0]["QuasaLia"].ToString().ToLower() == "true"))
                    {
                        model.QuasaLia = true;
                    }
                    else
                    {
                        model.QuasaLia = false;
                    }
                }

                model.SinaWeiboShow = ds.Tables[0].Rows[0]["SinaWeiboShow"].ToString();
                model.Status = ds.Tables[0].Rows[0]["Status"].ToString();
                // When Balance is NULL, its text is empty, so the parse is skipped and the model
                // keeps its default balance.
                if (ds.Tables[0].Rows[0]["Balance"].ToString() != "")
                {
                    model.Balance = decimal.Parse(ds.Tables[0].Rows[0]["Balance"].ToString());
                }
                
                // The raw cell is passed to ObjectConverter.ToBoolean, matching how
                // GetUserInfoByAddress and DataTableToList read this flag.
                model.HomepageAddressEdited = global::WACommon.ObjectConverter.ToBoolean(ds.Tables[0].Rows[0]["HomepageAddressEdited"]);
                return model;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public DataSet GetList(string strWhere)
        {
            // strWhere is appended as raw SQL text after " where ", so callers must build the
            // whole predicate, quoting included, as GetUserInfoByAddress does. An empty or
            // all-blank filter returns every row, and a null filter throws on Trim.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select UserID,Email,ContactEmail,Password,Photo,PersonalIntroduce,HomepageAddress,Address,NickName,RegisterTime,RealName,AlipayAccountNumber,IDNumber,ADReceiver,MessageStatus,CommentStataus,Authenticated,QuasaLia,SinaWeiboShow,Balance, Status,HomepageAddressEdited ");
            strSql.Append(" FROM T_User ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            return DBHelper.Query(strSql.ToString());
        }

        /// <summary>
        /// 获得前几行数据
        /// </summary>
        public DataSet GetList(int Top, string strWhere, string filedOrder)
        {
            // Builds a listing with an optional row limit. Top above 0 adds "top N", while 0 or a
            // negative value returns all rows. This column list leaves out HomepageAddressEdited.
            // For example, Top 10, an empty filter and "UserID desc" give "select  top 10
            // UserID,... FROM T_User  order by UserID desc".
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select ");
            if (Top > 0)
            {
                strSql.Append(" top " + Top.ToString());
            }
            strSql.Append(" UserID,Email,ContactEmail,Password,Photo,PersonalIntroduce,HomepageAddress,Address,NickName,RegisterTime,RealName,AlipayAccountNumber,IDNumber,ADReceiver,MessageStatus,CommentStataus,Authenticated,QuasaLia,SinaWeiboShow,Balance, Status ");
            strSql.Append(" FROM T_User ");
            // Like the one-argument overload, this splices strWhere verbatim and skips the WHERE
            // clause when the filter is blank.
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            // The order text is always appended, so filedOrder must be a non-empty column
            // expression; an empty value leaves the statement ending in "order by ".
            strSql.Append(" order by " + filedOrder);
            return DBHelper.Query(strSql.ToString());
        }


        #endregion  BasicMethod
    }
}
