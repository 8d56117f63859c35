namespace GooglePlayGames.Native
{
    using System;
    using GooglePlayGames.BasicApi;
    using GooglePlayGames.OurUtils;


    /// <summary>
    /// App state is not supported. This class throws an error for all calls.
    /// </summary>
    internal class UnsupportedAppStateClient : AppStateClient
    {
        private readonly string mMessage;

        internal UnsupportedAppStateClient(string message)
        {
            // A null message is rejected here, since it becomes the text of every exception thrown
            // below.
            mMessage = Misc.CheckNotNull(message);
        }

        /// <summary>
        /// Throws on every call; the listener is never invoked.
        /// </summary>
        public void LoadState(int slot, OnStateLoadedListener listener)
        {
            throw new NotImplementedException(mMessage);
        }

        public void UpdateState(int slot, byte[] data, OnStateLoadedListener listener)
        {
            throw new NotImplementedException(mMessage);
        }
    }
}
