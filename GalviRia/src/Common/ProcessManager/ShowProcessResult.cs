/*
 * Holds the state and outcome of one file operation: its type, progress, completion, cancellation,
 * network-failure flag and several text results. Every property passes straight through to its
 * backing field with no checks, so readers see exactly what the last caller set.
 */
using System;

namespace GalviRia.Common.ProcessManager
{
    public class ShowProcessResult
    {

        public OperateType OperateType
        {
            get
            {
                return operateType;
            }
            set
            {
                operateType = value;
            }
        }
        public string ErrorMessage
        {
            get
            {
                return errorMessage;
            }
            set
            {
                errorMessage = value;
            }
        }

        /// <summary>
        /// Return is kept apart from Message, ErrorMessage and UpdateResult, and each holds its own
        /// text.
        /// </summary>
        public string Return
        {
            get
            {
                return returnStr;
            }
            set
            {
                returnStr = value;
            }
        }
        public string Message
        {
            get
            {
                return message;
            }
            set
            {
                message = value;
            }
        }
        /// <summary>
        /// Set separately from ErrorMessage, so a caller can tell a network failure from other
        /// errors.
        /// </summary>
        public bool IsNetError
        {
            get
            {
                return isNetError;
            }
            set
            {
                isNetError = value;
            }
        }
        public bool IsCompleted
        {
            get
            {
                return isCompleted;
            }
            set
            {
                isCompleted = value;
            }
        }
        /// <summary>
        /// No range is enforced, so any int is stored as given.
        /// </summary>
        public int Progress
        {
            get
            {
                return progress;
            }
            set
            {
                progress = value;
            }
        }
        public bool IsCancle
        {
            get
            {
                return isCancle;
            }
            set
            {
                isCancle = value;
            }
        }

        public String UpdateResult
        {
            get
            {
                return updateResult;
            }
            set
            {
                updateResult = value;
            }
        }

        /// <summary>
        /// The defaults make a fresh result read as not started: no operation, progress 0, not
        /// completed, not cancelled, no network error and empty texts.
        /// </summary>
        private OperateType operateType = OperateType.None;
        private string errorMessage = string.Empty;
        private string returnStr = string.Empty;
        private string message = string.Empty;
        private bool isNetError = false;
        private bool isCompleted = false;
        private int progress = 0;
        private bool isCancle = false;
        private String updateResult = string.Empty;

    }

}
