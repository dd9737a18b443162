// Stand-in for the backend server (see Server.cs): opening and editing documents of the tree that
// Documents.cs keeps: project details for the document windows, locks, versions, the
// lock-exception flag, file logs and previews.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PririVioServer
{
    internal static partial class Server
    {
        private static void RegisterEditing()
        {
            Route("/doc/project/getProjectById", ProjectById);
        }

        /// <summary>
        /// A project of one of the caller's orgs (data.id): its name and org
        /// </summary>
        private static JToken ProjectById(Call c)
        {
            JToken project = List("projects").FirstOrDefault(p => Str(p, "id") == Str(c.Data, "id"));
            var orgs = (c.User["orgs"] ?? new JArray()).Select(t => t.ToString());
            if (project == null || !orgs.Contains(Str(project, "orgId")))
            {
                throw new Fail(NotFound, "项目不存在");
            }
            return new JObject { ["id"] = Str(project, "id"), ["orgId"] = Str(project, "orgId"), ["name"] = Str(project, "projectName") };
        }
    }
}
