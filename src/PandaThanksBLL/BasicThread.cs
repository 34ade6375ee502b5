/*
 * Base for the room worker threads: a running flag, target window handle, room name and per-thread
 * copies of the display settings, with empty start and stop for subclasses to override.
 */
namespace PandaThanksBLL
{
    class BasicThread
    {
        protected bool isRunning = false;
        public int hwnd = 0;
        public bool isThreadRunning()
        {
            return isRunning;
        }

        public virtual void start() { }
        public virtual void stop() { }

        public string roomName = "";
        protected string noThanksString = "";
        protected string thanksString = "";
        protected int showSecond = 10;
        protected int showSize = 10;
        protected bool isNoThanks = true;
    }
}
