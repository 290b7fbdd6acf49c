/*
 * Plain completion flag and progress value; builders set them, and callers poll them through
 * IAsyncOperation.
 */
namespace ResPlayerPlugin
{
    public class AsyncOperation : IAsyncOperation
    {
        public bool isDone = false;
        public float progress = 0;

        public bool IsDone() {
            return isDone;
        }

        public float GetProgress()
        {
            return this.progress;
        }
    }
}
