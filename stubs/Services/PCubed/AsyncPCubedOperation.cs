// Stand-in for a pending request to the game's server.
namespace MelriLor.PCubed
{
    public class AsyncPCubedOperation<T>
    {
        public AsyncPCubedOperation(bool isComplete, bool isSuccessful)
        {
            IsComplete = isComplete;
            IsSuccessful = isSuccessful;
        }

        public bool IsComplete { get; private set; }

        public bool IsSuccessful { get; private set; }
    }
}
