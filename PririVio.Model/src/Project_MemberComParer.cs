/*
 * Equates Project_Member rows on pi_id, proj_id and user_id alone, so a LINQ Distinct or HashSet
 * using it keeps one row per membership.
 */
using System.Collections.Generic;

namespace PririVio.Model
{
    public class Project_MemberComParer : IEqualityComparer<Project_Member>
    {
  
        public bool Equals(Project_Member x, Project_Member y)
        {
            return x.pi_id == y.pi_id && x.proj_id == y.proj_id && x.user_id == y.user_id;
        }

        public int GetHashCode(Project_Member obj)
        {
            return (obj.pi_id + obj.proj_id + obj.user_id).GetHashCode();
        }
    }
}
