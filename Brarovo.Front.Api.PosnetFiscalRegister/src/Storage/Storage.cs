using System;
using System.Data.SqlServerCe;
using System.IO;
using System.Reflection;

namespace Brarovo.Front.Api.PosnetFiscalRegister.Storage
{
    /// <inheritdoc/>
    public sealed class Storage : Interfaces.IStorage
    {
        private static readonly ILog Log = PluginContext.Log;

        #region Data access members

        /// <summary>
        /// Data Source receives the full .sdf path. Max Database Size is in megabytes (2048 is 2
        /// GB), the lock timeout is in milliseconds (300000 is 5 minutes), and the flush interval
        /// is in seconds.
        /// </summary>
        private const string ConnectionStringFormat = "Persist Security Info = False; Data Source = {0}; File Mode = 'Read Write'; Max Database Size = 2048; SSCE:Default Lock Timeout=300000; Flush interval = 1";

        /// <summary>
        /// Основная строка подключения
        /// </summary>
        private string connectionString;

        /// <summary>
        /// Расширение файла БД
        /// </summary>
        private const string DbExtension = ".sdf";
        
        #endregion Data access members

        #region DbContext properties

        /// <summary>
        /// Имя файла БД.
        /// </summary>
        private string DbFileName => DbName + DbExtension;
    
        /// <summary>
        /// Путь(полное имя) к директории для хранения файла sdf, который содержит всю информацию этого плагина.
        /// </summary>
        private string DatabaseFileFullPath { get; set; }
    
        /// <summary>
        /// Путь(полное имя) к директории для хранения файла sdf.
        /// </summary>
        private string storageFolderPath;

        /// <summary>
        /// <see cref="storageFolderPath"/>
        /// </summary>
        private string StorageFolderPath
        {
            get
            {
                if (string.IsNullOrEmpty(storageFolderPath))
                {
                    // Computed once and then reused, for example <data storage
                    // directory>\<assembly name>.
                    storageFolderPath = Path.Combine(RootFolderName, SubFolderName);
                }

                return storageFolderPath;
            }
        }

        /// <summary>
        /// Подготовка окружения
        /// </summary>
        private void PrepareEnvironment()
        {
            // For example <data storage directory>\<assembly name>\OrderStorage.sdf. This must be
            // set before connectionString and CheckStorageFolder, because both read it.
            DatabaseFileFullPath = Path.Combine(StorageFolderPath, DbFileName);
            Log.InfoFormat("Path to db: {0}", DatabaseFileFullPath);
            
            connectionString = string.Format(ConnectionStringFormat, DatabaseFileFullPath);
            Log.InfoFormat("Connection string: {0}", connectionString);

            Log.Info("Check and open db..");
            CheckStorageFolder();
            Log.Info("Db opened");
            
        }
    
        /// <summary>
        /// Имя БД.
        /// </summary>
        private static string DbName => "OrderStorage";
    
        /// <summary>
        /// Путь(полное имя) к корневой директории для хранения файлов.
        /// </summary>
        private static string RootFolderName => PluginContext.Integration.GetDataStorageDirectoryPath();
        
        /// <summary>
        /// Путь(полное имя) к поддиректории для хранения файлов.
        /// </summary>
        private string SubFolderName => GetType().Assembly.GetName().Name;

        #endregion DbContext properties

        /// <summary>
        /// Constructor
        /// </summary>
        public Storage()
        {
            // All file system and database setup happens here, so an unusable path or a missing
            // permission fails construction.
            PrepareEnvironment();
        }

        /// <summary>
        /// Возвращает контекст базы данных.
        /// </summary>
        /// <returns>Контекст</returns>
        private DataContext GetDataContext()
        {
            // Each call gets a new connection and a new context. The caller disposes it, so no
            // context is shared between operations.
            return new DataContext(new SqlCeConnection(this.connectionString));
        }

        /// <summary>
        /// Возвращает контекст базы данных, используя параметрическую строку подключения.
        /// Этот метод необходим при создании/обновлении структуры БД из кода
        /// </summary>
        /// <param name="connection">Строка подключения к БД</param>
        /// <returns>Контекст базы данных</returns>
        /// <exception cref="ArgumentNullException">Выбрасывается если connection не задан</exception>
        private DataContext GetDataContext(SqlCeConnection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            return new DataContext(connection);
        }
        
        /// <inheritdoc/>
        public void InsertOrUpdate(OrderEntity orderState)
        {
            // Insert and update are committed inside this call, before the context is disposed.
            using (var dataContext = GetDataContext())
            {
                dataContext.InsertOrUpdate(orderState);
            }
        }

        /// <inheritdoc/>
        public OrderEntity TryGetOrderState(Guid orderId)
        {
            // The returned entity is detached from its disposed context, so changing it does not
            // save anything. Use InsertOrUpdate to persist changes.
            using (var dataContext = GetDataContext())
            {
                return dataContext.TryGetOrderState(orderId);
            }
        }
        
        /// <inheritdoc/>
        public OrderEntity TryGetOrderStateByOrderNum(int orderNumber)
        {
            using (var dataContext = GetDataContext())
            {
                return dataContext.TryGetOrderStateByOrderNum(orderNumber);
            }
        }

        /// <summary>
        /// Проверка наличия директорий и создание при необходимости.
        /// </summary>
        private void CheckStorageFolder()
        {
            // CreateDirectory does nothing when a directory already exists, so these calls are
            // safe to repeat on every start.
            Directory.CreateDirectory(RootFolderName);
            Directory.CreateDirectory(StorageFolderPath);
            // The schema is created only when the file is missing. An existing file is opened as
            // is, and its tables are not checked.
            if (!File.Exists(DatabaseFileFullPath))
            {
                RecreateDatabaseAndTryRestoreDatabaseData();
            }
        }

        /// <summary>
        /// Если БД не существовало - создает новую, пустую БД
        /// </summary>
        private void RecreateDatabaseAndTryRestoreDatabaseData()
        {
            Log.Info("Started restoring DB");

            using (var ctx = GetDataContext(new SqlCeConnection(this.connectionString)))
            {
                Log.Info("Creating clean DB");

                // перед удалением БД нужно закрыть соединение
                ctx.Connection.Close();
                ctx.DeleteDatabase();
                // Builds the Orders table from the OrderEntity mapping.
                ctx.CreateDatabase();
            }
        }
    }
}
