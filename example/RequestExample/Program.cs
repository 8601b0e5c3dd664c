// Example of the request library: Dalsaza.Tool.Request Get and Put against a local endpoint
// (first argument; default the game server stand-in's version check), printing each result.
// An optional second argument is sent as the Authorization header.
using System;
using System.Collections;
using System.Threading;
using Dalsaza.Tool.Request;
using UnityEngine;

namespace RequestExample
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string url = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/api/ChekVersion/?GameName=Mine";
            string authorization = args.Length > 1 ? args[1] : "";

            var get = new Get();
            Run(get.Send(url, authorization));
            Console.WriteLine("Get result: " + get.result);

            var put = new Put();
            Run(put.Send(url, "{\"GameName\":\"Mine\"}", authorization));
            Console.WriteLine("Put result: " + put.result);
        }

        // Steps a coroutine as the engine's loop would, waiting on each yielded AsyncOperation.
        static void Run(IEnumerator routine)
        {
            while (routine.MoveNext())
                if (routine.Current is AsyncOperation operation)
                    while (!operation.isDone)
                        Thread.Sleep(10);
        }
    }
}
