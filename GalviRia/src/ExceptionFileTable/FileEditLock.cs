/*
 * Step that asks for an edit lock through SetEditLock; on refusal it sets result to false with a
 * retry message, and on success it returns the Result unchanged.
 */
using PririVio.SeqNlog;
using PririVio.Utils;

namespace GalviRia.ExceptionFileTable
{
    public class FileEditLock : FileEditBase
    {
        private readonly Result result = new Result();

        public FileEditLock(string FileMsg) : base(FileMsg)
        {
        }

        public override Result FileEditRequest()
        {
            //编辑接口请求
            bool is_error = false;
            // sourceName and projectName must be present in FileJson, since ToString is called on
            // each directly.
            bool is_setbj = localOnlineEditing.SetEditLock(source, docId, id, FileJson["sourceName"].ToString(), FileJson["projectName"].ToString(), userDataInfo, ref is_error);
            if (!is_setbj)
            {
                result.result = false;
                result.Msg = "文件加锁失败，请重试！";
            }
            return result;
        }
    }
}
