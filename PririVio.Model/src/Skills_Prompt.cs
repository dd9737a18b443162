/*
 * Pairs an integer skills id with its prompt text.
 */
namespace PririVio.Model
{
    /// <summary>
    /// SkillsPromptModel
    /// </summary>
    public class Skills_Prompt
    {

        public int skills_id { get; set; }

        public string skills_content { get; set; }
    }
}
