// Replacement for the engine's utility library (CommonLang.Log): named loggers writing to the console.
using System;

namespace CommonLang.Log
{
    public abstract class Logger
    {
        public abstract void Info(string msg);
        public abstract void Error(string msg);
        public abstract void Error(string msg, Exception err);
    }

    public class BlankLogger : Logger
    {
        public override void Info(string msg)
        {
        }

        public override void Error(string msg)
        {
        }

        public override void Error(string msg, Exception err)
        {
        }
    }

    public static class LoggerFactory
    {
        public static Logger GetLogger(string name)
        {
            return new ConsoleLogger(name);
        }

        private class ConsoleLogger : Logger
        {
            private readonly string mName;

            public ConsoleLogger(string name)
            {
                mName = name;
            }

            public override void Info(string msg)
            {
                Console.Out.WriteLine("[INFO] " + mName + " : " + msg);
            }

            public override void Error(string msg)
            {
                Console.Out.WriteLine("[ERROR] " + mName + " : " + msg);
            }

            public override void Error(string msg, Exception err)
            {
                Error(msg + " : " + err);
            }
        }
    }
}
