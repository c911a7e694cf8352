// Stand-in for UnityAsync: the next update is the next turn of the player loop's SynchronizationContext.
using System.Threading.Tasks;

namespace UnityAsync
{
    public static class Await
    {
        public static async Task NextUpdate()
        {
            await Task.Yield();
        }
    }
}
