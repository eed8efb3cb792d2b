/*
 * Decides whether the build is less than three years old, taking the current time from a web
 * server's Date response header. The constructor starts the HTTP GET at once, so the request runs
 * while the caller does other work. CheckFresh then blocks on that task and falls back to the
 * local clock when the header is absent or the request fails.
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;
using DALSARIO.MiTS.Common.VM.Properties;


namespace DALSARIO.MiTS.Common.VM.Various
{
    public class FreshnessCheck : IDisposable
    {
        private class GetCurrentTimeTask : IDisposable
        {
            private readonly HttpClient _httpClient;
            private readonly Task<HttpResponseMessage> _task;

            public GetCurrentTimeTask()
            {
                _httpClient = new HttpClient();
                // ResponseHeadersRead lets the task complete as soon as the headers arrive, which
                // is all the Date header needs.
                _task = _httpClient.GetAsync("https://google.com", HttpCompletionOption.ResponseHeadersRead);
            }

            public async Task<HttpResponseMessage> GetInternetTimeAsync()
            {
                return await _task;
            }

            public void Dispose()
            {
                _httpClient?.Dispose();
            }
        }

        private readonly Task<HttpResponseMessage> _currentTimeTask;

        public FreshnessCheck()
        {
            var internetTimeTask = new GetCurrentTimeTask();
            _currentTimeTask = internetTimeTask.GetInternetTimeAsync();
        }

        public bool CheckFresh()
        {
            var pcDate = GetCurrentTime();
            //Mon 10/07/2018
            const string dateFormat = "ddd MM/dd/yyyy";
            // ParseExact throws if the resource text does not match the pattern, and that
            // exception is not caught here.
            var buildDate = DateTime.ParseExact(Resources.BuildDate.TrimEnd(), dateFormat, CultureInfo.InvariantCulture);
            var elapsedTime = pcDate - buildDate;
            // Years are counted as 365-day blocks: 1000 days gives 2.74 and counts as fresh, while
            // 1100 days gives 3.01 and does not.
            var elapsedYears = elapsedTime.TotalDays / 365;
            var isFresh = elapsedYears < 3;
            return isFresh;
        }

        private DateTime GetCurrentTime()
        {
            DateTime currentTime;
            try
            {
                currentTime = _currentTimeTask.Result.Headers.Date?.DateTime ?? DateTime.Now;
            }
            catch
            {
                currentTime = DateTime.Now;
            }

            return currentTime;
        }

        public void Dispose()
        {
            _currentTimeTask?.Dispose();
        }
    }
}
