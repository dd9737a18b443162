// Stand-in for the backend server (see Server.cs): the paths of the message jobs. Invitations to
// a project (made on the web side by another member, answered from the client's invitation
// popup) and the token of the cloud-collaboration history page.
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PririVioServer
{
    internal static partial class Server
    {
        private static void RegisterMessages()
        {
            Route("/global/user/userApply", UserApply);
            Route("/doc/cloud/getCollaborationToken", CollaborationToken);
            // the stand-in's own call (tests, manual runs): a member invites a user into a project,
            // answered with the message the page pushes to the invitee
            Route("/_stub/invite", NewInvitation, true);
        }

        /// <summary>
        /// An invitation into a project from its org's owner (or the body's inviter); data is the
        /// invitation and messageJson, the session-type-8 message text the client reads
        /// </summary>
        private static JToken NewInvitation(Call c)
        {
            JObject user = UserBy("loginName", Str(c.Body, "loginName")) ?? throw new Fail(NotFound, "用户不存在");
            JObject project = List("projects").OfType<JObject>().FirstOrDefault(p => Str(p, "id") == Str(c.Body, "projectId")) ?? throw new Fail(NotFound, "项目不存在");
            JObject org = List("orgs").OfType<JObject>().First(o => Str(o, "id") == Str(project, "orgId"));
            string id = (Table("invitations").Count + 1).ToString();
            string sendTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            JObject invitation = new JObject
            {
                ["id"] = id,
                ["sendId"] = Str(c.Body, "sendId").Length > 0 ? Str(c.Body, "sendId") : Str(org, "owner"),
                ["inviterName"] = Str(c.Body, "inviterName").Length > 0 ? Str(c.Body, "inviterName") : Str(org, "ownerName"),
                ["acceptId"] = Str(user, "crmId"),
                ["orgId"] = Str(org, "id"),
                ["projectId"] = Str(project, "id"),
                ["sendTime"] = sendTime,
                ["status"] = "0"
            };
            Table("invitations")[id] = invitation;
            JObject message = new JObject
            {
                ["type"] = "8",
                ["content"] = new JObject
                {
                    ["orgName"] = Str(org, "orgName"),
                    ["projectName"] = Str(project, "projectName"),
                    ["inviterName"] = invitation["inviterName"],
                    ["sendTime"] = sendTime,
                    ["data"] = new JObject
                    {
                        ["id"] = id,
                        ["sendId"] = invitation["sendId"],
                        ["acceptId"] = invitation["acceptId"],
                        ["orgId"] = invitation["orgId"],
                        ["projectId"] = invitation["projectId"],
                        ["type"] = "8",
                        ["readFlag"] = "0",
                        ["isNew"] = "1",
                        ["push"] = "1",
                        ["sendTime"] = sendTime
                    }
                }
            };
            return new JObject { ["invitation"] = invitation, ["messageJson"] = message.ToString(Formatting.None) };
        }

        /// <summary>
        /// The invitee agrees (operation 1: joins the org and the project, answered with the
        /// project's chat session) or refuses (2). A refusal of the call itself carries its reason
        /// in data too, which the popup shows.
        /// </summary>
        private static JToken UserApply(Call c)
        {
            JObject invitation = Table("invitations")[Str(c.Data, "id")] as JObject;
            string refusal = invitation == null ? "邀请不存在"
                : Str(invitation, "acceptId") != Str(c.User, "crmId") ? "该邀请不属于当前用户"
                : Str(invitation, "status") != "0" ? "该邀请已处理"
                : Str(c.Data, "operation") != "1" && Str(c.Data, "operation") != "2" ? "参数缺失"
                : null;
            if (refusal != null)
            {
                c.Extra["data"] = refusal;
                throw new Fail(refusal == "参数缺失" ? MissingArgs : NotFound, refusal);
            }
            invitation["status"] = Str(c.Data, "operation");
            invitation["answered"] = Now();
            if (Str(c.Data, "operation") == "2")
            {
                return true;
            }
            foreach (var pair in new[] { ("orgs", "orgId"), ("projects", "projectId") })
            {
                JArray joined = (JArray)(c.User[pair.Item1] ?? (c.User[pair.Item1] = new JArray()));
                if (!joined.Any(t => t.ToString() == Str(invitation, pair.Item2)))
                {
                    joined.Add(Str(invitation, pair.Item2));
                }
            }
            return new JObject { ["sessionId"] = "project_" + Str(invitation, "projectId"), ["projectId"] = invitation["projectId"], ["orgId"] = invitation["orgId"] };
        }

        /// <summary>
        /// A token for the cloud-collaboration pages, for the logged-in user's own crmId
        /// </summary>
        private static JToken CollaborationToken(Call c)
        {
            if (Str(c.Body, "data") != Str(c.User, "crmId"))
            {
                throw new Fail(MissingArgs, "参数缺失");
            }
            string token = Guid.NewGuid().ToString("N");
            Table("collaborationTokens")[token] = new JObject { ["crmId"] = Str(c.User, "crmId"), ["loginType"] = Str(c.Body, "loginType"), ["issued"] = Now() };
            return token;
        }
    }
}
