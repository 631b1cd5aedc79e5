// Stand-in for Google Mobile Ads (Android.Gms.Ads): no ad service is reached. A banner loads while the
// phone is online and fails with the network error while it is offline (Phone.Online).
using Android.Content;
using Android.Views;

namespace Android.Gms.Ads
{
    public static class MobileAds
    {
        public static void Initialize(Context context, string applicationCode) { }
    }

    public class AdRequest : Java.Lang.Object
    {
        public const int ErrorCodeNetworkError = 2;

        public class Builder : Java.Lang.Object
        {
            public Builder AddTestDevice(string deviceId) => this;

            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize : Java.Lang.Object
    {
        public const int FullWidth = -1;

        public AdSize(int width, int height) { }
    }

    public class AdListener : Java.Lang.Object
    {
        public virtual void OnAdClicked() { }
        public virtual void OnAdClosed() { }
        public virtual void OnAdFailedToLoad(int errorCode) { }
        public virtual void OnAdLeftApplication() { }
        public virtual void OnAdLoaded() { }
        public virtual void OnAdOpened() { }
    }

    public class AdView : View
    {
        public AdView(Context context) : base(context) { }

        public AdSize AdSize { get; set; }
        public string AdUnitId { get; set; }
        public AdListener AdListener { get; set; }

        /// <summary>Answers later, on the looper.</summary>
        public void LoadAd(AdRequest request) => Phone.Post(() =>
        {
            if (Phone.Online)
                AdListener?.OnAdLoaded();
            else
                AdListener?.OnAdFailedToLoad(AdRequest.ErrorCodeNetworkError);
        });
    }
}

namespace Android.Media
{
    /// <summary>There is no media library on the stand-in phone: nothing is scanned.</summary>
    public static class MediaScannerConnection
    {
        public interface IOnScanCompletedListener
        {
            void OnScanCompleted(string path, Net.Uri uri);
        }

        public static void ScanFile(Context context, string[] paths, string[] mimeTypes, IOnScanCompletedListener callback) { }
    }
}

namespace Android
{
    /// <summary>The platform's own resources that the app names.</summary>
    public partial class Resource
    {
        public partial class Layout
        {
            public const int SimpleSpinnerItem = 17367048;
        }
    }
}

namespace Mono.Data.Sqlite
{
    using System.Data;

    /// <summary>Stand-in for Mono.Data.Sqlite, handing on to Microsoft.Data.Sqlite.</summary>
    public class SqliteConnection : Microsoft.Data.Sqlite.SqliteConnection
    {
        public SqliteConnection(string connectionString) : base(connectionString) { }
    }

    public class SqliteDataAdapter : System.IDisposable
    {
        readonly string commandText;
        readonly SqliteConnection connection;

        public SqliteDataAdapter(string commandText, SqliteConnection connection)
        {
            this.commandText = commandText;
            this.connection = connection;
        }

        /// <summary>Adds the query's rows to the data set as a table of that name.</summary>
        public int Fill(DataSet dataSet, string srcTable)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = commandText;
                using (var reader = command.ExecuteReader())
                {
                    var table = new DataTable(srcTable);
                    table.Load(reader);
                    dataSet.Tables.Add(table);
                    return table.Rows.Count;
                }
            }
        }

        public void Dispose() { }
    }
}
