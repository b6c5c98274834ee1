/*
 * One-shot pass/fail result, completed once by either method and awaited through Wait.
 */
using System.Threading.Tasks;

namespace GalraLio.MyGym.Logic.Shop.Facade
{
    public class Transaction
    {
        private TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();

        public bool IsFailed => !IsSuccessful;
        /// <summary>
        /// Reading this before completion blocks on Task.Result until a result is set.
        /// </summary>
        public bool IsSuccessful => tcs.Task.Result;
        public async Task Wait() => await tcs.Task;

        /// <summary>
        /// SetResult throws if the task is already completed, so only one completion call is
        /// allowed.
        /// </summary>
        public void CompleteSuccessfuly() => tcs.SetResult(true);
        public void CompleteWithError() => tcs.SetResult(false);
    }
}
