/*
 * Reads and writes rows of the T_Message table in SQL Server, either as single Message model
 * objects or as DataSets and DataTables for list pages. Every method builds its SQL text with
 * StringBuilder or a string literal and hands it to DBHelper, using SqlParameter for the values
 * passed in as arguments. The conversation lists share one pattern: a derived table groups
 * messages, counts them and takes the highest MessageId as the latest one, then joins that id back
 * to T_Message to show the row. The thread queries join two UNION ALL halves, so each row gets
 * sender and recipient details from T_User or T_Administrators, depending on the MsgCategory text
 * 'FrontToBack' or 'BackToFront'. The class keeps no state, so calls need no set order and
 * instances can be shared.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using Microsoft.ApplicationBlocks.Data;
using QuasaLia.WAModel.Users;
namespace QuasaLia.TELLALOR.Users
{
	/// <summary>
	/// 数据访问类:Message
	/// </summary>
	public class Message
	{
		/// <summary>
		/// The constructor does nothing because the class has no fields; every method opens its own
		/// command through DBHelper.
		/// </summary>
		public Message()
		{}

        #region  BasicMethod

        /// <summary>
        /// 得到最大ID
        /// </summary>
        public int GetMaxId()
		{
            // The column and table names go to DBHelper as plain strings, and the value comes back
            // exactly as DBHelper computes it. Renaming the key column or table therefore means
            // editing these literals as well.
            return DBHelper.GetMaxID("MessageID", "T_Message"); 
		}

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public bool Exists(int MessageID)
        {
            // Counts the rows whose key matches; DBHelper.Exists turns that count into the bool,
            // so any count above zero is taken as present.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(1) from T_Message");
            strSql.Append(" where MessageID=@MessageID ");
            SqlParameter[] parameters = {
					new SqlParameter("@MessageID", SqlDbType.Int,4)			};
            // The parameter is typed as a four-byte Int, so the id is sent as a typed value and
            // never pasted into the SQL text.
            parameters[0].Value = MessageID;

            return DBHelper.Exists(strSql.ToString(), parameters);
        }


        /// <summary>
        /// 增加一条数据
        /// </summary>
        public int Add(QuasaLia.WAModel.Users.Message model)
        {
            // MessageID is left out of the column list, so the database fills it in, and the
            // trailing select returns that new key as the batch's single scalar.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into T_Message(");
            // From and To are reserved words in T-SQL, so they must stay in brackets here and in
            // every other query on this table.
            strSql.Append("[From],[To],Title,[Content],Status,CreatedTime,CreatedBy,MsgCategory,ProjectId,ProposalId)");
            strSql.Append(" values (");
            strSql.Append("@From,@To,@Title,@Content,@Status,@CreatedTime,@CreatedBy,@MsgCategory,@ProjectId,@ProposalId)");
            strSql.Append(";select @@IDENTITY");
            // The values below are set by array index, so the SQL column list, this array and
            // indexes 0 to 9 must all change together. A column added in only one place would
            // shift every later value into the wrong parameter.
            SqlParameter[] parameters = {
					new SqlParameter("@From", SqlDbType.Int,4),
					new SqlParameter("@To", SqlDbType.Int,4),
					new SqlParameter("@Title", SqlDbType.NVarChar,500),
					new SqlParameter("@Content", SqlDbType.NVarChar),
					new SqlParameter("@Status", SqlDbType.NVarChar,100),
					new SqlParameter("@CreatedTime", SqlDbType.DateTime),
					new SqlParameter("@CreatedBy", SqlDbType.NVarChar,100),
                    new SqlParameter("@MsgCategory", SqlDbType.VarChar,50),
            new SqlParameter("@ProjectId", SqlDbType.Int),
            new SqlParameter("@ProposalId", SqlDbType.Int)};
            // Values are copied from the model as they are; no check or default is applied here,
            // so the model must already hold every required field.
            parameters[0].Value = model.From;
            parameters[1].Value = model.To;
            parameters[2].Value = model.Title;
            parameters[3].Value = model.Content;
            parameters[4].Value = model.Status;
            parameters[5].Value = model.CreatedTime;
            parameters[6].Value = model.CreatedBy;
            parameters[7].Value = model.MsgCategory;
            parameters[8].Value = model.ProjectId;
            parameters[9].Value = model.ProposalId;

            // GetSingle returns the result of the trailing select, which is the identity just
            // created for this insert.
            object obj = DBHelper.GetSingle(strSql.ToString(), parameters);
            if (obj == null)
            {
                // A null scalar is reported as 0, so callers can test for 0 to tell that no id
                // came back.
                return 0;
            }
            else
            {
                // @@IDENTITY comes back from SQL Server as a decimal, so Convert.ToInt32 is
                // needed; for example a decimal 1024 becomes the int 1024.
                return Convert.ToInt32(obj);
            }
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public void Update(QuasaLia.WAModel.Users.Message model)
        {
            // Only From, To, Title, Content and Status are rewritten. MsgCategory, CreatedTime,
            // CreatedBy, ProjectId and ProposalId keep their stored values whatever the model
            // holds.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update T_Message set ");
            strSql.Append("[From]=@From,");
            strSql.Append("[To]=@To,");
            strSql.Append("Title=@Title,");
            strSql.Append("Content=@Content,");
            // Status is the last assignment, so it has no trailing comma; a column added after it
            // needs a comma put back on this line.
            strSql.Append("Status=@Status ");
            strSql.Append(" where MessageID=@MessageID ");
            // Here MessageID sits at index 0, unlike in Add. SqlClient binds by parameter name, so
            // the array order only has to agree with the index assignments that follow.
            SqlParameter[] parameters = {
					new SqlParameter("@MessageID", SqlDbType.Int,4),
					new SqlParameter("@From", SqlDbType.Int,4),
					new SqlParameter("@To", SqlDbType.Int,4),
					new SqlParameter("@Title", SqlDbType.NVarChar,500),
					new SqlParameter("@Content", SqlDbType.NVarChar),
					new SqlParameter("@Status", SqlDbType.NVarChar,100)};
            // The key comes from the model, so a model whose MessageID was never set updates
            // whichever row has that default id, or no row at all.
            parameters[0].Value = model.MessageID;
            parameters[1].Value = model.From;
            parameters[2].Value = model.To;
            parameters[3].Value = model.Title;
            parameters[4].Value = model.Content;
            parameters[5].Value = model.Status;

            // The method returns nothing, so a caller cannot tell whether a row with that
            // MessageID existed.
            DBHelper.ExecuteSql(strSql.ToString(), parameters);
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public void Delete(int MessageID)
        {

            // Removes at most the one row with that key; an id with no row makes the statement
            // affect nothing and gives no error.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from T_Message ");
            strSql.Append(" where MessageID=@MessageID ");
            SqlParameter[] parameters = {
					new SqlParameter("@MessageID", SqlDbType.Int,4)			};
            parameters[0].Value = MessageID;

            DBHelper.ExecuteSql(strSql.ToString(), parameters);
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public QuasaLia.WAModel.Users.Message GetModel(int MessageID)
        {

            // Only seven columns are read, so CreatedTime, CreatedBy, ProjectId and ProposalId on
            // the returned model keep their default values. TOP 1 limits the result to one row
            // even though the filter is on the key.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select  top 1 MessageID,[From],[To],Title,Content,MsgCategory,Status from T_Message ");
            strSql.Append(" where MessageID=@MessageID ");
            SqlParameter[] parameters = {
					new SqlParameter("@MessageID", SqlDbType.Int,4)			};
            parameters[0].Value = MessageID;

            // The model is created before the query runs and is dropped when no row comes back.
            QuasaLia.WAModel.Users.Message model = new QuasaLia.WAModel.Users.Message();
            DataSet ds = DBHelper.Query(strSql.ToString(), parameters);
            // No matching row makes the method return null rather than an empty model, so callers
            // must check for null.
            if (ds.Tables[0].Rows.Count > 0)
            {
                // A database NULL turns into an empty string through ToString, so a NULL integer
                // column leaves the property at its default instead of failing in int.Parse.
                if (ds.Tables[0].Rows[0]["MessageID"].ToString() != "")
                {
                    model.MessageID = int.Parse(ds.Tables[0].Rows[0]["MessageID"].ToString());
                }
                if (ds.Tables[0].Rows[0]["From"].ToString() != "")
                {
                    model.From = int.Parse(ds.Tables[0].Rows[0]["From"].ToString());
                }
                if (ds.Tables[0].Rows[0]["To"].ToString() != "")
                {
                    model.To = int.Parse(ds.Tables[0].Rows[0]["To"].ToString());
                }
                // The text columns are assigned without that check, so a NULL in the database
                // becomes an empty string on the model.
                model.Title = ds.Tables[0].Rows[0]["Title"].ToString();
                model.Content = ds.Tables[0].Rows[0]["Content"].ToString();
                model.MsgCategory = ds.Tables[0].Rows[0]["MsgCategory"].ToString();
                model.Status = ds.Tables[0].Rows[0]["Status"].ToString();
       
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
            // Every message is listed with six columns, and strWhere is the only way to narrow the
            // result.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select MessageID,[From],[To],Title,Content,Status ");
            strSql.Append(" FROM T_Message ");
            // An empty or all-space strWhere adds no where clause, so every row is returned. A
            // null strWhere throws at Trim, so callers pass an empty string instead.
            if (strWhere.Trim() != "")
            {
                // strWhere is added as raw SQL text, so the caller writes a complete condition
                // such as "[To]=5 and Status='UNREAD'", with the From and To columns in brackets.
                strSql.Append(" where " + strWhere);
            }
            return DBHelper.Query(strSql.ToString());
        }

        /// <summary>
        /// 获得排序前N条数据
        /// </summary>
        public DataSet GetList(int Top, string strWhere, string filedOrder)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select ");
            // When Top is zero or below, no top clause is added and every matching row is
            // returned; Top = 10 gives "select  top 10 MessageID,...".
            if (Top > 0)
            {
                strSql.Append(" top " + Top.ToString());
            }
            strSql.Append(" MessageID,[From],[To],Title,Content,Status ");
            strSql.Append(" FROM T_Message ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            // filedOrder is always appended after "order by", so callers must pass at least one
            // column, for example "MessageID desc".
            strSql.Append(" order by " + filedOrder);
            return DBHelper.Query(strSql.ToString());
        }
        #endregion  BasicMethod
        #region  ExtensionMethod
        /// <summary>
        /// 获取我的消息列表
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <returns></returns>
        public DataTable GetFrontMyMessageList(int userId)
        {
            // Builds one row per project for the user's FrontToFront conversations, with the
            // count, the project name and the latest message.
            StringBuilder strSql = new StringBuilder();
            // ToUser is the other party of the latest message: when user 7 sent message From=7
            // To=12 it is 12, and when user 7 received From=12 To=7 it is also 12.
            strSql.Append("select a.MsgCount,a.ProjectId,project.ProjectName,msg1.*, case when msg1.[from]=@UserId THEN msg1.[To]");
            strSql.Append("\t\t\t\t\t\t\t\t\t\t\t\t       when msg1.[to]=@UserId THEN msg1.[From] end as ToUser from (");
            // The latest message of each group is the one with the highest MessageId, while the
            // final sort uses CreatedTime. The two orders agree only if ids grow with creation
            // time.
            strSql.Append("      select count(MessageId) as MsgCount,max(MessageId) as LastMessageId,ProjectId");
            // The parentheses keep the category test on both the sender and the recipient case;
            // without them a sent message of any category would join the group.
            strSql.Append("      from T_Message where (([From]=@UserId or[To]=@UserId) and [MsgCategory]='FrontToFront') ");
            strSql.Append("       group by ProjectId ) a");
            // Both joins are left outer joins, so a group whose project row is missing still
            // appears, with ProjectName null.
            strSql.Append("       left outer join T_Project project ");
            strSql.Append("       on a.ProjectId = project.ProjectId");
            strSql.Append("       left outer join T_Message msg1");
            strSql.Append("       on msg1.MessageId = a.LastMessageId ");
            strSql.Append("       order by msg1.CreatedTime desc");

            SqlParameter[] parameters = {
					new SqlParameter("@UserId", userId),
                    new SqlParameter("@MessageCategory",MessageCategory.FrontToFront.ToString())
            };

            // Only the first table of the DataSet is returned; it is empty when the user has no
            // FrontToFront messages.
            return DBHelper.Query(strSql.ToString(), parameters).Tables[0];
        }
        /// <summary>
        /// 获取竞标方案消息
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <returns></returns>
        public DataTable GetFrontProposalMessageList(int userId)
        {
            // Gives one row per proposal that has messages between the user and the back office,
            // with the count and the latest message.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select a.MsgCount,a.ProposalId,msg1.* from (");
            strSql.Append(" select count(MessageId) as MsgCount,max(MessageId) as LastMessageId,ProposalId");
            // ProposalId is not null keeps messages that are not tied to a proposal out of the
            // groups; otherwise they would form one group keyed by NULL.
            strSql.Append(" from T_Message where (MsgCategory='FrontToBack' or MsgCategory='BackToFront' ) and ([From] = @UserId or [To] =@UserId) and ProposalId is not null");
            strSql.Append(" group by ProposalId ) a");
            strSql.Append(" left join T_ProjectProposal proposal ");
            strSql.Append(" on a.ProposalId = proposal.ProposalId");
            strSql.Append(" left outer join T_Message msg1");
            strSql.Append(" on msg1.MessageId = a.LastMessageId");
            // A group is kept only when its latest message has the user on the front side, as
            // sender of FrontToBack or recipient of BackToFront. For example, proposal 5 with
            // three messages whose newest is a BackToFront to the user gives one row with MsgCount
            // 3.
            strSql.Append(" where (msg1.[From] =@UserId and MsgCategory='FrontToBack') or (msg1.[To] =@UserId and MsgCategory='BackToFront')");
            strSql.Append(" order by msg1.CreatedTime desc");

            SqlParameter[] parameters = {
					new SqlParameter("@UserId", userId)
            };

            return DBHelper.Query(strSql.ToString(), parameters).Tables[0];
        }
        /// <summary>
        /// 获取项目列表消息--前台
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <returns></returns>
        public DataTable GetFrontProjectMessageList(int userId)
        {
            // Each half names the front-side user as FrontUserID: the sender for FrontToBack and
            // the recipient for BackToFront. Grouping by project and that user keeps each front
            // user's conversation separate.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select a.MsgCount,a.ProjectID,FrontUserID,msg1.* from (");
            strSql.Append("   select count(MessageId) as MsgCount,max(MessageId) as LastMessageId,ProjectId , [From] as FrontUserID");
            strSql.Append("     from T_Message where MsgCategory='FrontToBack' and ProjectID is not null");
            strSql.Append("      group by ProjectID, [from]");
            // UNION ALL keeps both directions as separate rows. A user who sent two messages and
            // received one on project 3 gets two rows, with MsgCount 2 and 1 and each direction's
            // own latest message.
            strSql.Append("     union      all    ");
            strSql.Append("     select count(MessageId) as MsgCount,max(MessageId) as LastMessageId,ProjectId , [To] as FrontUserID");
            strSql.Append("              from T_Message where MsgCategory='BackToFront'  and ProjectID is not null  ");
            strSql.Append("            group by ProjectID, [to]) a");
            // This is an inner join, so groups whose ProjectID has no T_Project row are dropped
            // from the result.
            strSql.Append("     join T_Project project ");
            strSql.Append("      on a.ProjectID = project.ProjectID");
            strSql.Append("     left outer join T_Message msg1");
            strSql.Append("      on msg1.MessageId = a.LastMessageId");
            // The user filter is applied only after grouping, so the inner queries group every
            // project's messages before the rows for this user are picked out.
            strSql.Append("      where frontuserid = @UserId");
            strSql.Append("     order by msg1.CreatedTime desc");

            SqlParameter[] parameters = {
					new SqlParameter("@UserId", userId)
            };

            return DBHelper.Query(strSql.ToString(), parameters).Tables[0];
        }
        /// <summary>
        /// 获取前台客户我的消息
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="projectId">项目ID</param>
        /// <returns></returns>
        public DataTable GetFrontMyMessage(int userId, int projectId)
        {
            // Returns the whole FrontToFront thread on one project where the user is sender or
            // recipient, newest first, with both parties' nickname, id and photo.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" select  uf.NickName as FromUserName, uf.UserID as FromUserID,uf.Photo as FromUserPhoto,");
            strSql.Append("                      ut.NickName as ToUserName, ut.UserID as ToUserID, ut.Photo as ToUserPhoto,");
            strSql.Append("                      msg.*,project.ProjectName from T_Message  msg");
            // Both users and the project are inner joins, so a message whose sender, recipient or
            // project row is missing is left out of the thread.
            strSql.Append("               join T_User uf");
            strSql.Append("                    on msg.[From] = uf.UserID");
            strSql.Append("                 join T_User ut");
            strSql.Append("                   on msg.[to]=ut.UserID");
            strSql.Append("      join T_Project project");
            strSql.Append(" \t\t\t\t\ton project.ProjectID = msg.ProjectId");
            strSql.Append("           where (msg.ProjectId=@ProjectId and ([From]=@UserId or[To]=@UserId) and [MsgCategory]=@MessageCategory) order by msg.createdTime desc");
            SqlParameter[] parameters = {
                                          new SqlParameter("@UserId", userId),
                                          new SqlParameter("@ProjectId", projectId) ,
                                          new SqlParameter("@MessageCategory",MessageCategory.FrontToFront.ToString())
            };

            return DBHelper.Query(strSql.ToString(), parameters).Tables[0];
        }
        /// <summary>
        /// 获取前台与竞标方案消息
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="proposalId">投标方案ID</param>
        /// <returns></returns>
        public DataTable GetFrontProposalMessage(int userId, int proposalId)
        {
            // Combines the user's FrontToBack messages on the proposal with the BackToFront
            // replies sent to the user into one thread, newest first.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("  select * from (");
            strSql.Append("                select  uf.NickName as FromUserName, uf.UserID as FromUserID,uf.Photo as FromUserPhoto,");
            // The administrator side supplies LoginName and ID, plus an empty string for the
            // photo, so both UNION ALL halves keep the same column order: name, id and photo for
            // each party, then msg.*.
            strSql.Append("                       ut.LoginName as ToUserName, ut.ID as ToUserID, '' as ToUserPhoto,");
            strSql.Append("                       msg.* from T_Message  msg");
            strSql.Append("                 join T_User uf");
            strSql.Append("                      on msg.[From] = uf.UserID");
            strSql.Append("                  join T_Administrators ut");
            strSql.Append("                     on msg.[to]=ut.ID");
            strSql.Append("             where ProposalID=@ProposalID and [From]=@UserId and [MsgCategory]='FrontToBack'");
            strSql.Append("             union all");
            // In the reply half the roles swap: the administrator is the sender and the front user
            // is the recipient, but the column order stays the same so the union lines up.
            strSql.Append("             select uf.LoginName as FromUserName, uf.ID as FromUserID, '' as FromUserPhoto,");
            strSql.Append("                   ut.NickName as ToUserName, ut.UserID as ToUserID, ut.Photo as ToUserPhoto,");
            strSql.Append("                   msg.* from T_Message  msg");
            strSql.Append("                join T_Administrators uf");
            strSql.Append("                   on msg.[From] = uf.ID");
            strSql.Append("                join T_User ut");
            strSql.Append("                    on msg.[To] = ut.UserID");
            strSql.Append("            where ProposalID=@ProposalID and [To]=@UserId and [MsgCategory]='BackToFront') msg");
            // select * also returns the T_ProjectProposal columns; the left join keeps messages
            // whose proposal row is missing.
            strSql.Append("            left outer join T_ProjectProposal proposal");
            strSql.Append("                            on msg.ProposalID = proposal.ProposalID order by msg.createdTime desc");

            SqlParameter[] parameters = {
                                          new SqlParameter("@UserId", userId),
                                          new SqlParameter("@ProposalID", proposalId)
            };

            return DBHelper.Query(strSql.ToString(), parameters).Tables[0];
        }
        /// <summary>
        /// 获取前快与项目消息
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="projectId">项目ID</param>
        /// <returns></returns>
        public DataTable GetFrontProjectMessage(int userId, int projectId)
        {
            // This is the same two-direction thread as the proposal version, filtered by ProjectID
            // and joined to T_Project instead of T_ProjectProposal.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("  select * from (");
            strSql.Append("                select  uf.NickName as FromUserName, uf.UserID as FromUserID,uf.Photo as FromUserPhoto,");
            strSql.Append("                       ut.LoginName as ToUserName, ut.ID as ToUserID, '' as ToUserPhoto,");
            strSql.Append("                       msg.* from T_Message  msg");
            strSql.Append("                 join T_User uf");
            strSql.Append("                      on msg.[From] = uf.UserID");
            strSql.Append("                  join T_Administrators ut");
            strSql.Append("                     on msg.[to]=ut.ID");
            // The front user must be the sender in this half and the recipient in the other, so
            // messages from the user to other front users are never included.
            strSql.Append("             where ProjectID=@ProjectID and [From]=@UserId and [MsgCategory]='FrontToBack'");
            strSql.Append("             union all");
            strSql.Append("             select uf.LoginName as FromUserName, uf.ID as FromUserID, '' as FromUserPhoto,");
            strSql.Append("                   ut.NickName as ToUserName, ut.UserID as ToUserID, ut.Photo as ToUserPhoto,");
            strSql.Append("                   msg.* from T_Message  msg");
            strSql.Append("                join T_Administrators uf");
            strSql.Append("                   on msg.[From] = uf.ID");
            strSql.Append("                join T_User ut");
            strSql.Append("                    on msg.[To] = ut.UserID");
            strSql.Append("            where ProjectID=@ProjectID and [To]=@UserId and [MsgCategory]='BackToFront') msg");
            strSql.Append("            left outer join T_Project project");
            strSql.Append("                            on msg.ProjectID = project.ProjectID order by msg.createdTime desc");

            SqlParameter[] parameters = {
                                          new SqlParameter("@UserId", userId),
                                          new SqlParameter("@ProjectID", projectId)
            };

            return DBHelper.Query(strSql.ToString(), parameters).Tables[0];
        }
        /// <summary>
        /// 获取客户与竞标方案消息-后台
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="proposalId">竞标方案ID</param>
        /// <param name="frontUserId">前台用户ID</param>
        /// <returns></returns>
        public DataTable GetBackProposalMessage(int userId, int proposalId, int frontUserId)
        {
            // Gives the back-office view of one proposal conversation: userId is the administrator
            // and frontUserId is the customer, and each half requires both ids.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("  select * from (");
            strSql.Append("                select  uf.NickName as FromUserName, uf.UserID as FromUserID,uf.Photo as FromUserPhoto,");
            strSql.Append("                       ut.LoginName as ToUserName, ut.ID as ToUserID, '' as ToUserPhoto,");
            strSql.Append("                       msg.* from T_Message  msg");
            strSql.Append("                 join T_User uf");
            strSql.Append("                      on msg.[From] = uf.UserID");
            strSql.Append("                  join T_Administrators ut");
            strSql.Append("                     on msg.[to]=ut.ID");
            // Customer messages count only if they were sent to this administrator, so another
            // administrator's conversation with the same customer is left out.
            strSql.Append("             where ProposalID=@ProposalID and [To]=@UserId and [from]=@FrontUserId and [MsgCategory]='FrontToBack'");
            strSql.Append("             union all");
            strSql.Append("             select uf.LoginName as FromUserName, uf.ID as FromUserID, '' as FromUserPhoto,");
            strSql.Append("                   ut.NickName as ToUserName, ut.UserID as ToUserID, ut.Photo as ToUserPhoto,");
            strSql.Append("                   msg.* from T_Message  msg");
            strSql.Append("                join T_Administrators uf");
            strSql.Append("                   on msg.[From] = uf.ID");
            strSql.Append("                join T_User ut");
            strSql.Append("                    on msg.[To] = ut.UserID");
            strSql.Append("            where ProposalID=@ProposalID and [From]=@UserId and [to]=@FrontUserId and [MsgCategory]='BackToFront') msg");
            strSql.Append("            left outer join T_ProjectProposal proposal");
            strSql.Append("                            on msg.ProposalID = proposal.ProposalID order by msg.createdTime desc");

            // Parameters are matched by name, so their order in this array has no effect on the
            // SQL.
            SqlParameter[] parameters = {
                                          new SqlParameter("@UserId", userId),
                                          new SqlParameter("@FrontUserId", frontUserId),
                                          new SqlParameter("@ProposalID", proposalId)
            };

            return DBHelper.Query(strSql.ToString(), parameters).Tables[0];
        }
        /// <summary>
        /// 获取客户与项目消息-后台
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="projectId">项目ID</param>
        /// <param name="frontUserId">前台用户ID</param>
        /// <returns></returns>
        public DataTable GetBackProjectMessage(int userId, int projectId, int frontUserId)
        {
            // This is the project version of the back-office thread; only the filter column and
            // the joined T_Project table differ from the proposal method.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("  select * from (");
            strSql.Append("                select  uf.NickName as FromUserName, uf.UserID as FromUserID,uf.Photo as FromUserPhoto,");
            strSql.Append("                       ut.LoginName as ToUserName, ut.ID as ToUserID, '' as ToUserPhoto,");
            strSql.Append("                       msg.* from T_Message  msg");
            strSql.Append("                 join T_User uf");
            strSql.Append("                      on msg.[From] = uf.UserID");
            strSql.Append("                  join T_Administrators ut");
            strSql.Append("                     on msg.[to]=ut.ID");
            strSql.Append("             where ProjectID=@ProjectID and [To]=@UserId and [from]=@FrontUserId and [MsgCategory]='FrontToBack'");
            strSql.Append("             union all");
            strSql.Append("             select uf.LoginName as FromUserName, uf.ID as FromUserID, '' as FromUserPhoto,");
            strSql.Append("                   ut.NickName as ToUserName, ut.UserID as ToUserID, ut.Photo as ToUserPhoto,");
            strSql.Append("                   msg.* from T_Message  msg");
            strSql.Append("                join T_Administrators uf");
            strSql.Append("                   on msg.[From] = uf.ID");
            strSql.Append("                join T_User ut");
            strSql.Append("                    on msg.[To] = ut.UserID");
            strSql.Append("            where ProjectID=@ProjectID and [From]=@UserId and [to]=@FrontUserId and [MsgCategory]='BackToFront') msg");
            strSql.Append("            left outer join T_Project project");
            strSql.Append("                            on msg.ProjectID = project.ProjectID order by msg.createdTime desc");

            SqlParameter[] parameters = {
                                          new SqlParameter("@UserId", userId),
                                          new SqlParameter("@FrontUserId", frontUserId),
                                          new SqlParameter("@ProjectID", projectId)
            };

            return DBHelper.Query(strSql.ToString(), parameters).Tables[0];
        }

        /// <summary>
        /// 获取咨询某项目时,与该用户进行"前台与前台"沟通的目标用户[为了置于收件人位置]
        /// </summary>
        /// <param name="userId">当前登录用户</param>
        /// <param name="projectId">项目ID</param>
        /// <returns></returns>
        public int GetMyTargetUserForFrontToFront(int userId, int projectId)
        {
            // When the user is the sender, the recipient is returned, and otherwise the sender;
            // for user 7, a message From=12 To=7 gives 12. The query has no order, so any matching
            // message may decide the result; the value is the same for all of them when the user
            // spoke with one partner on that project.
            string strSql = "select top 1 case when [From] = @UserId then [To] else [From] end as TargetUser from T_Message where msgCategory='FrontToFront' and projectId=@ProjectId and ([From] = @UserId or [To] = @UserId)";
            SqlParameter[] parameters = {
                 new SqlParameter("@UserId", userId),
                new SqlParameter("@ProjectId",  projectId)
            };
            // Convert.ToInt32 turns a null reference into 0, so an empty result from the scalar
            // comes back as 0 rather than an exception.
            return Convert.ToInt32(DBHelper.ExecuteScalar(strSql, parameters));

        }


        /// <summary>
        /// 得到项目最新一条消息
        /// </summary>
        public QuasaLia.WAModel.Users.Message GetLastFrontUserProjectMessage(int projectId, int userId)
        {

            // Takes the newest message by CreatedTime where the user is on the front side of the
            // project conversation. This argument order is (projectId, userId), the reverse of the
            // proposal variant below.
            StringBuilder strSql = new StringBuilder();
            // select * fetches every column, but only the seven mapped below reach the model; the
            // other fields stay at their defaults.
            strSql.Append("select TOP 1 * from T_Message ");
            strSql.Append(" where ProjectId=@ProjectID AND (([From] = @UserID AND MsgCategory='FrontToBack') or([To]=@UserID AND MsgCategory='BackToFront')) ");
            strSql.Append(" ORDER BY CreatedTime DESC ");
            SqlParameter[] parameters = {
					new SqlParameter("@ProjectID", SqlDbType.Int,4)	,
                    new SqlParameter("@UserID", SqlDbType.Int,4)		};

            parameters[0].Value = projectId;
            parameters[1].Value = userId;

            QuasaLia.WAModel.Users.Message model = new QuasaLia.WAModel.Users.Message();
            DataSet ds = DBHelper.Query(strSql.ToString(), parameters);
            // A project with no such messages gives null, not an empty model.
            if (ds.Tables[0].Rows.Count > 0)
            {
                if (ds.Tables[0].Rows[0]["MessageID"].ToString() != "")
                {
                    model.MessageID = int.Parse(ds.Tables[0].Rows[0]["MessageID"].ToString());
                }
                if (ds.Tables[0].Rows[0]["From"].ToString() != "")
                {
                    model.From = int.Parse(ds.Tables[0].Rows[0]["From"].ToString());
                }
                if (ds.Tables[0].Rows[0]["To"].ToString() != "")
                {
                    model.To = int.Parse(ds.Tables[0].Rows[0]["To"].ToString());
                }
                model.Title = ds.Tables[0].Rows[0]["Title"].ToString();
                model.MsgCategory = ds.Tables[0].Rows[0]["MsgCategory"].ToString();
                model.Content = ds.Tables[0].Rows[0]["Content"].ToString();
                model.Status = ds.Tables[0].Rows[0]["Status"].ToString();

                return model;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 得到竞标方案最新一条消息
        /// </summary>
        public QuasaLia.WAModel.Users.Message GetLastFrontUserProposalMessage(int userId, int proposalId)
        {

            // This is the proposal counterpart of the method above, using the same front-side
            // test, with the arguments in the order (userId, proposalId).
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select TOP 1 * from T_Message ");
            strSql.Append(" where proposalId=@proposalId AND (([From] = @UserID AND MsgCategory='FrontToBack') or([To]=@UserID AND MsgCategory='BackToFront')) ");
            strSql.Append(" ORDER BY CreatedTime DESC ");
            SqlParameter[] parameters = {
					new SqlParameter("@proposalId", SqlDbType.Int,4),
                    new SqlParameter("@UserID", SqlDbType.Int,4)
            };

            parameters[0].Value = proposalId;
            parameters[1].Value = userId;

            QuasaLia.WAModel.Users.Message model = new QuasaLia.WAModel.Users.Message();
            DataSet ds = DBHelper.Query(strSql.ToString(), parameters);
            if (ds.Tables[0].Rows.Count > 0)
            {
                // NULL-safe integer parsing works as in GetModel, so a NULL From or To leaves its
                // default value.
                if (ds.Tables[0].Rows[0]["MessageID"].ToString() != "")
                {
                    model.MessageID = int.Parse(ds.Tables[0].Rows[0]["MessageID"].ToString());
                }
                if (ds.Tables[0].Rows[0]["From"].ToString() != "")
                {
                    model.From = int.Parse(ds.Tables[0].Rows[0]["From"].ToString());
                }
                if (ds.Tables[0].Rows[0]["To"].ToString() != "")
                {
                    model.To = int.Parse(ds.Tables[0].Rows[0]["To"].ToString());
                }
                model.Title = ds.Tables[0].Rows[0]["Title"].ToString();
                model.MsgCategory = ds.Tables[0].Rows[0]["MsgCategory"].ToString();
                model.Content = ds.Tables[0].Rows[0]["Content"].ToString();
                model.Status = ds.Tables[0].Rows[0]["Status"].ToString();

                return model;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// 获取竞标方案消息
        /// </summary>
        /// <param name="userId">客户ID</param>
        /// <returns></returns>
        public DataTable GetBackProposalMessageList(int userId)
        {
            // Groups FrontToBack messages by proposal and sender and BackToFront messages by
            // proposal and recipient, so each proposal and front user pair gives up to two rows.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select a.MsgCount,a.ProposalId,FrontUserID,msg1.* from (");
            strSql.Append("  select count(MessageId) as MsgCount,max(MessageId) as LastMessageId,ProposalId, [From] as FrontUserID");
            strSql.Append("  from T_Message where MsgCategory='FrontToBack' and ProposalId is not null ");
            strSql.Append("  group by ProposalId,[from]");
            strSql.Append("  union all");
            strSql.Append("   select count(MessageId) as MsgCount,max(MessageId) as LastMessageId,ProposalId, [To] as FrontUserID");
            strSql.Append("  from T_Message where MsgCategory='BackToFront'  and ProposalId is not null ");
            strSql.Append("  group by ProposalId,[to]) a");
            // The proposal join is a left outer join, so groups are kept even without a
            // T_ProjectProposal row; the project list below uses an inner join instead.
            strSql.Append(" left outer join T_ProjectProposal proposal ");
            strSql.Append(" on a.ProposalId = proposal.ProposalId");
            strSql.Append(" left outer join T_Message msg1");
            strSql.Append(" on msg1.MessageId = a.LastMessageId");
            // Keeps groups whose latest message was sent to the user as BackToFront or sent by the
            // user as FrontToBack.
            strSql.Append(" where (msg1.[To] =@UserId and MsgCategory='BackToFront') or (msg1.[From] =@UserId and MsgCategory='FrontToBack')");
            strSql.Append(" order by msg1.CreatedTime desc");

            SqlParameter[] parameters = {
					new SqlParameter("@UserId", userId)
            };

            return DBHelper.Query(strSql.ToString(), parameters).Tables[0];
        }
        /// <summary>
        /// 获取项目列表消息--后台
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <returns></returns>
        public DataTable GetBackProjectMessageList(int userId)
        {
            // Gives up to two rows per project and front user, one for each message direction,
            // built the same way as the front project list.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select a.MsgCount,a.ProjectID,FrontUserID,msg1.* from (");
            strSql.Append(" select count(MessageId) as MsgCount,max(MessageId) as LastMessageId,ProjectId , [From] as FrontUserID");
            strSql.Append(" from T_Message where MsgCategory='FrontToBack' and ProjectID is not null");
            strSql.Append("  group by ProjectID, [from]");
            strSql.Append(" union   all        ");
            strSql.Append(" select count(MessageId) as MsgCount,max(MessageId) as LastMessageId,ProjectId , [To] as FrontUserID");
            strSql.Append("         from T_Message where MsgCategory='BackToFront'  and ProjectID is not null  ");
            strSql.Append("        group by ProjectID, [to]) a");
            strSql.Append(" join T_Project project ");
            strSql.Append(" on a.ProjectID = project.ProjectID");
            strSql.Append(" left outer join T_Message msg1");
            strSql.Append(" on msg1.MessageId = a.LastMessageId");
            // Keeps groups whose latest message was a FrontToBack addressed to the user or a
            // BackToFront sent by the user, so here the user is on the administrator side.
            strSql.Append(" where (msg1.[To] =@UserId and MsgCategory='FrontToBack') or (msg1.[From] =@UserId and MsgCategory='BackToFront')");
            strSql.Append(" order by msg1.CreatedTime desc");
            SqlParameter[] parameters = {
					new SqlParameter("@UserId", userId)
            };

            return DBHelper.Query(strSql.ToString(), parameters).Tables[0];
        }

        /// <summary>
        /// 获取未读消息的个数
        /// </summary>
        /// <param name="userId">用户id</param>
        /// <returns>未读个数</returns>
        public int GetUnreadMessageCount(int userId)
        {
            // Counts messages addressed to the user that are still 'UNREAD', in the categories
            // BackToFront or FrontToFront. FrontToBack is excluded because its recipient is an
            // administrator. The \r\n only breaks the SQL text into lines.
            string strSql = "  SELECT COUNT(*) FROM T_Message\r\n                        where ((MsgCategory = 'BackToFront' and [To] = @UserID) or (MsgCategory='FrontToFront' and [To] =@UserID))\r\n                        and Status='UNREAD' ";

            // COUNT(*) always returns one row, so the scalar is present. Three unread replies from
            // the back office plus two from other users gives 5.
            return int.Parse(DBHelper.ExecuteScalar(strSql, new SqlParameter[] { new SqlParameter("@UserID", userId) }).ToString());
        }
        #endregion  ExtensionMethod
    }
}
