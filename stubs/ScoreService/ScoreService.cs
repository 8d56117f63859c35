// Stand-in for the game's score server: a small HTTP server on 127.0.0.1 at a free port answering
// the two calls the game makes. AddScore stores a score; GetScore answers the stored scores of that
// game in descending order: the first ten, then the asking user's best row when none of the first
// ten is theirs. Scores live while the service runs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace ScoreService
{
    public class ScoreServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly List<(string game, string userId, string name, int score, int id)> scores = new List<(string, string, string, int, int)>();

        public ScoreServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Address = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Address + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string Address { get; private set; }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                string path = context.Request.Url.AbsolutePath;
                var query = context.Request.QueryString;
                string answer;
                lock (scores)
                {
                    if (path.EndsWith("/Services/RenvoNixService.svc/AddScore") && int.TryParse(query["Score"], out int score))
                    {
                        scores.Add((query["GameGuid"], query["UserId"], query["UserName"], score, scores.Count + 1));
                        answer = JsonSerializer.Serialize(new { IsSuccess = true, Message = "", OptionalInfo = 0 });
                    }
                    else if (path.EndsWith("/Services/RenvoNixService.svc/GetScore"))
                    {
                        answer = Table(query["GameGuid"], query["UserId"]);
                    }
                    else
                    {
                        context.Response.StatusCode = 404;
                        answer = JsonSerializer.Serialize(new { IsSuccess = false, Message = "unknown call", OptionalInfo = 0 });
                    }
                }
                byte[] body = Encoding.UTF8.GetBytes(answer);
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        private string Table(string game, string userId)
        {
            var ordered = scores.Where(s => s.game == game).OrderByDescending(s => s.score).ThenBy(s => s.id)
                .Select((s, i) => new { Name = s.name, UserId = s.userId, ScoreId = s.id, Score = s.score, Order = i + 1 }).ToList();
            var rows = ordered.Take(10).ToList();
            var own = ordered.FirstOrDefault(r => r.UserId == userId);
            if (own != null && own.Order > 10)
            {
                rows.Add(own);
            }
            return JsonSerializer.Serialize(new { IsSuccess = true, Message = "", OptionalInfo = ordered.Count, ResponseValue = rows });
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
