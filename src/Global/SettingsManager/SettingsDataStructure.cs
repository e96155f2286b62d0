/*
 * Keeps settings as rows of a five-column DataTable: main group, subgroup, name, type name and
 * value text. The table is loaded from a JSON sidecar or a binary-serialized table and saved back
 * as JSON. ReadSetting first checks an in-memory cache keyed by group, subgroup and name, then
 * scans the table and parses the text by its stored type. If nothing is found and a default is
 * given, it writes the default and saves the file. WriteSetting updates the cache and the row, or
 * appends a row through AddSettings, and Bind ties a DevExpress editor to one setting. A recursive
 * reader-writer lock guards the table and cache, while SaveToFile locks on the instance itself.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using Newtonsoft.Json;
using NLog;
using CyneRex.LogLibrary;
using DataSet = System.Data.DataSet;

namespace Global.SettingsManager
{
    public class SettingsDataStructure
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Recursion support is required because ReadSetting holds the write lock while calling
        /// WriteSetting, which enters the write lock again. Without it, that nested call would
        /// throw LockRecursionException.
        /// </summary>
        private readonly ReaderWriterLockSlim _readerWriterLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        #region Property

        //Составные имена ячеек.         
        public const string CLN_MAIN_GROUP = "clnMainGroup";
        /// <summary>
        /// Reads and row matching find cells by these names. LoadFromFile rebinds the column fields
        /// by position instead, so a loaded table must have these names in this order.
        /// </summary>
        public const string CLN_SUB_GROUP = "clnSubGroup";
        public const string CLN_NAME = "clnName";
        public const string CLN_TYPE = "clnType";
        public const string CLN_VALUE = "clnValue";

        /// <summary>
        /// AddSettings fills new rows through these column objects. The constructor creates them,
        /// and LoadFromFile replaces them with columns 0 to 4 of the loaded table.
        /// </summary>
        private DataColumn _dataColumnMainGroup; //Основная группа
        private DataColumn _dataColumnSubGroup; //Подгруппа
        private DataColumn _dataColumnName; //Название параметра
        private DataColumn _dataColumnType; //Тип параметра
        private DataColumn _dataColumnValue; //Значения параметра
        /// <summary>
        /// Set only by a successful LoadFromFile. ReadSetting saves back to this name after writing
        /// a default, and skips the save while it is still empty.
        /// </summary>
        private string _fileName;
        /// <summary>
        /// Parsed values keyed by plain concatenation of main group, subgroup and name, e.g.
        /// "Main"+"Ui"+"Width" gives "MainUiWidth". An entry can hold null after a failed lookup.
        /// </summary>
        private readonly Dictionary<string, object> _cache;

        /// <summary>
        /// LoadFromFile replaces this table with a new object, so anyone holding an earlier
        /// reference keeps the old table.
        /// </summary>
        public DataTable DataSource { get; private set; }
        #endregion

        #region Methods
        /// <summary>
        /// Базовый конструктор класса.
        /// </summary>
        public SettingsDataStructure()
        {
            _cache = new Dictionary<string, object>();
            _dataColumnMainGroup = new DataColumn { ColumnName = CLN_MAIN_GROUP };
            _dataColumnSubGroup = new DataColumn { ColumnName = CLN_SUB_GROUP };
            _dataColumnName = new DataColumn { ColumnName = CLN_NAME };
            _dataColumnType = new DataColumn { ColumnName = CLN_TYPE };
            _dataColumnValue = new DataColumn { ColumnName = CLN_VALUE };
            DataSource = new DataTable();
            // The columns carry only names, so their data type stays the default string. Every
            // value is stored as text and parsed back on read.
            DataSource.Columns.AddRange(new[] { _dataColumnMainGroup, _dataColumnSubGroup, _dataColumnName, _dataColumnType, _dataColumnValue });
        }

        /// <summary>
        /// Загружает настройки из файла в структуру данных.
        /// </summary>
        /// <param name="fileName">Имя файла с настройками.</param>
        /// <returns>Ошибка при выполнении</returns>
        public bool LoadFromFile(string fileName)
        {
            // Loading swaps DataSource and the column fields and clears the cache, so it takes the
            // exclusive lock to keep readers from seeing a half-switched state.
            _readerWriterLock.EnterWriteLock();
            try
            {
                try
                {
                    // A JSON sidecar wins over the file itself. For "ui.settings" the code reads
                    // "ui.settings.json" if it exists, and only otherwise deserializes
                    // "ui.settings" with BinaryFormatter.
                    var fileNameJson = fileName + ".json";
                    if (File.Exists(fileNameJson))
                    {
                        var json = File.ReadAllText(fileNameJson);
                        DataSource = JsonConvert.DeserializeObject<DataTable>(json);
                    }
                    else
                    {
                        var ms = new MemoryStream(File.ReadAllBytes(fileName)) { Position = 0 };
                        var bf = new BinaryFormatter();
                        DataSource = (DataTable)bf.Deserialize(ms);
                    }

                    // Columns are rebound by position, so the table must keep main group,
                    // subgroup, name, type and value as columns 0 to 4. A table with fewer columns
                    // throws here, and the method returns false.
                    _dataColumnMainGroup = DataSource.Columns[0];
                    _dataColumnSubGroup = DataSource.Columns[1];
                    _dataColumnName = DataSource.Columns[2];
                    _dataColumnType = DataSource.Columns[3];
                    _dataColumnValue = DataSource.Columns[4];
                    _fileName = fileName;
                    // Clearing the cache stops values from a previously loaded file being returned
                    // for the new one.
                    _cache.Clear();

                    return true;
                }
                catch (Exception err)
                {
                    // Every failure, a missing file included, is logged and reported as false
                    // instead of being thrown.
                    Log.ErrorException("Загрузка файла настроек", err);
                    Log.Error("File name: " + fileName);
                    return false;
                }
            }
            finally
            {
                _readerWriterLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Сохраняет настройки из структуры данных в файл.
        /// </summary>
        /// <param name="fileName">Имя файла.</param>
        /// <returns>Ошибка при выполнении.</returns>
        public bool SaveToFile(string fileName)
        {
            // Always writes the JSON sidecar, fileName + ".json", and never the binary file, so
            // the next LoadFromFile of the same name reads the JSON.
            lock (this)
            {
                try
                {
                    var json = JsonConvert.SerializeObject(DataSource, Formatting.Indented);

                    File.WriteAllText(fileName + ".json", json);
                    return true;
                }
                catch (Exception err)
                {
                    Log.ErrorException("Сохранение файла настроек", err);
                    Log.Error("File name: " + fileName);
                    return false;
                }
            }
        }

        /// <summary>
        /// Читает настройку по заданным параметрам.
        /// </summary>
        /// <param name="mainGroup">Основная группа.</param>
        /// <param name="subGroup">Подгруппа.</param>
        /// <param name="name">Имя.</param>
        /// <param name="defaultValue">Значение по умолчанию</param> 
        /// <returns>Значение настройки или null, в случае ее отсутствия.</returns>
        public object ReadSetting(string mainGroup, string subGroup, string name, object defaultValue = null)
        {
            // This untyped overload never XML-deserializes, so complex values come back as their
            // stored XML text.
            return ReadSetting(mainGroup, subGroup, name, false, defaultValue);
        }

        public T ReadSetting<T>(string mainGroup, string subGroup, string name, object defaultValue = null)
        {
            // The plain read runs first. If it yields a string that is not a T, the read is
            // repeated with XML deserialization. For a stored Point, the first pass returns XML
            // text and the second returns the Point; for T = string no second pass happens.
            var result = ReadSetting(mainGroup, subGroup, name, false, defaultValue);
            if (result is string && !(result is T))
                result = ReadSetting(mainGroup, subGroup, name, true, defaultValue);
            // A null result becomes default(T). Any other value that is not a T throws
            // InvalidCastException here.
            return result != null ? (T) result : default(T);
        }

        /// <summary>
        /// Читает настройку по заданным параметрам, с возможностью десериализации.
        /// </summary>
        /// <param name="mainGroup">Основная группа.</param>
        /// <param name="subGroup">Подгруппа.</param>
        /// <param name="name">Имя.</param>
        /// <param name="needDeserialization">Нужна ли десериализация.</param>    
        /// <param name="defaultValue">Значение по умолчанию</param> 
        /// <returns>Значение настройки или null, в случае ее отсутствия.</returns>
        public object ReadSetting(string mainGroup, string subGroup, string name, bool needDeserialization, object defaultValue)
        {
            var key = mainGroup + subGroup + name;
            object resultValue = null;

            // Fast path under the shared lock: a non-null cached value is returned without
            // touching the table. Null entries fall through, so a setting that was not found is
            // searched for again on every read.
            _readerWriterLock.EnterReadLock();
            try
            {
                if (!needDeserialization && _cache.TryGetValue(key, out resultValue) && resultValue != null)
                {
                    return resultValue;
                }
            }
            catch (Exception ex)
            {
                Log.TraceException($"Поиск настройки в кэше: {name}", ex);
            }
            finally
            {
                _readerWriterLock.ExitReadLock();
            }

            // The cache is checked again after taking the exclusive lock, because another thread
            // may have filled it between releasing the read lock and entering here.
            _readerWriterLock.EnterWriteLock();
            try
            {
                if (!needDeserialization && _cache.TryGetValue(key, out resultValue) && resultValue != null)
                {
                    return resultValue;
                }

                try
                {
                    // Matches rows whose three key cells equal the arguments using string ==,
                    // which is ordinal and case-sensitive. A DBNull cell makes the string cast
                    // throw, and the catch below handles it.
                    IEnumerable<DataRow> rows = new LinqList<DataRow>(DataSource.Rows)
                        .Where(r =>
                               (string)r[CLN_MAIN_GROUP] == mainGroup &&
                               (string)r[CLN_SUB_GROUP] == subGroup &&
                               (string)r[CLN_NAME] == name);

                    // Both duplicate and missing rows throw into the catch below, which only
                    // traces them. Either case then ends in the default-value path.
                    if (rows.Count() > 1)
                    {
                        throw new Exception("Найдено более одной настройки");
                    }

                    if (rows.Count() != 1)
                    {
                        throw new Exception("Настройка не найдена");
                    }

                    // The stored type name is resolved with Type.GetType, and the text is turned
                    // back into bytes with Encoding.Default, the encoding that WriteSetting and
                    // AddSettings used to produce it.
                    if (needDeserialization)
                    {
                        var xmls = new XmlSerializer(Type.GetType((string)rows.First()[CLN_TYPE]));
                        var ms = new MemoryStream(Encoding.Default.GetBytes((string)rows.First()[CLN_VALUE])) { Position = 0 };
                        resultValue = xmls.Deserialize(ms);
                        return resultValue;
                    }

                    // Only Boolean and Int32 are parsed here. Strings and every other type come
                    // back as the raw cell text, which for XML-stored types is what ReadSetting<T>
                    // then asks to deserialize.
                    switch ((string)rows.First()[CLN_TYPE])
                    {
                        case "System.Boolean":
                            resultValue = Convert.ToBoolean((string)rows.First()[CLN_VALUE]);
                            return resultValue;
                        case "System.Int32":
                            resultValue = Convert.ToInt32((string)rows.First()[CLN_VALUE]);
                            return resultValue;
                        default:
                            resultValue = rows.First()[CLN_VALUE];
                            return resultValue;
                    }
                }
                catch (Exception ex)
                {
                    Log.TraceException($"Поиск настройки: {name}", ex);
                }
                finally
                {
                    // This finally runs on every exit from the try, the returns above included, so
                    // each lookup result is cached. A deserialized object is cached as well, so
                    // later plain reads return the object instead of the XML. After a miss, null
                    // is cached.
                    if (_cache.ContainsKey(key))
                    {
                        _cache[key] = resultValue;
                    }
                    else
                    {
                        _cache.Add(key, resultValue);
                    }
                }

                // Reached only when the lookup failed or threw, e.g. a stored "abc" typed
                // System.Int32. A non-null default is then written over or added as the row and
                // saved to the loaded file. A null default leaves the table unchanged.
                if (defaultValue != null)
                {
                    WriteSetting(mainGroup, subGroup, name, defaultValue);
                    if (!string.IsNullOrEmpty(_fileName))
                    {
                        SaveToFile(_fileName);
                    }
                }
            }
            finally 
            {
                _readerWriterLock.ExitWriteLock();
            }

            // The default is returned as given; it is not converted to the stored type.
            return defaultValue;
        }

        /// <summary>
        /// Создает (или перезаписывает существующую) новую настройку по заданным параметрам.
        /// </summary>
        /// <param name="mainGroup">Основная группа.</param>
        /// <param name="subGroup">Подгруппа.</param>
        /// <param name="name">Имя.</param>
        /// <param name="value">Значение параметра(объект).</param>
        /// <returns>Ошибка при выполнении.</returns>
        public bool WriteSetting(string mainGroup, string subGroup, string name, object value)
        {
            _readerWriterLock.EnterWriteLock();
            try
            {
                var key = mainGroup + subGroup + name;
                // The cache is updated before the table, so it already holds the new value even if
                // the row update below fails.
                if (_cache.ContainsKey(key))
                {
                    _cache[key] = value;
                }
                else
                {
                    _cache.Add(key, value);
                }

                IEnumerable<DataRow> rows = new LinqList<DataRow>(DataSource.Rows)
                    .Where(r =>
                               (string)r[CLN_MAIN_GROUP] == mainGroup &&
                               (string)r[CLN_SUB_GROUP] == subGroup &&
                               (string)r[CLN_NAME] == name);

                //Если с заданными параметрами строки не найдены
                if (!(rows.Any()))
                {
                    // When no row exists yet, AddSettings appends one and records the value's
                    // runtime type name, which ReadSetting later uses to parse the text.
                    return AddSettings(mainGroup, subGroup, name, value);
                }

                if (rows.Count() != 1)
                {
                    throw new Exception("Найдено более одной настройки");
                }

                // Only the value cell is rewritten; the row's type cell keeps what AddSettings
                // first stored. A null value throws at GetType, so the method returns false.
                var type = value.GetType().ToString();

                // Int32, Boolean and String are stored via ToString(), e.g. true becomes "True"
                // and 42 becomes "42", which the Convert calls in ReadSetting parse back. Any
                // other type is XML-serialized.
                if (type == "System.Int32" || type == "System.Boolean" || type == "System.String")
                {
                    rows.First()[CLN_VALUE] = value.ToString();
                }
                else
                {
                    var xmls = new XmlSerializer(value.GetType());
                    //Открываем поток в памяти.
                    var ms = new MemoryStream();
                    //XML сериализация значения.
                    xmls.Serialize(ms, value);
                    // The XML bytes are decoded with Encoding.Default, and CRLF line breaks are
                    // replaced by spaces so the stored text stays on one line.
                    ms.Position = 0;
                    //Записываем значение в DataTable
                    rows.First()[CLN_VALUE] = Encoding.Default.GetString(ms.ToArray()).Replace("\r\n", " ");
                }

                return true;
            }
            catch (Exception err)
            {
                InternalError.PutError(InternalErrorStruct.ErrorType.NonSpecific, "Поиск настройки: " + name, err.Message, "Менеджер настроек");
                return false;
            }
            finally
            {
                _readerWriterLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Добавляет новый параметр.
        /// </summary>
        /// <param name="mainGroup">Основная группа.</param>
        /// <param name="subGroup">Подгруппа.</param>
        /// <param name="name">Имя.</param>
        /// <param name="parameter">Значение параметра(объект).</param>
        /// <returns>Ошибка при выполнении.</returns>
        private bool AddSettings(string mainGroup, string subGroup, string name, object parameter)
        {
            try
            {
                // BeginLoadData turns off notifications, index maintenance and constraints while
                // the row is added, and EndLoadData below turns them back on.
                DataSource.BeginLoadData();
                #region Описание параметров
                var mainGroupName = mainGroup;
                var subGroupName = subGroup;
                //Имя параметра, он будет как идентификатор, по которому будет происходить поиск.
                string settingsName = name;
                //Тип параметра
                string typeParameter = parameter.GetType().ToString();

                // NewRow gives a row with this table's schema, but the row is not part of the
                // table until Rows.Add.
                var row = DataSource.NewRow();

                //Заполняем строку "главная группа"
                row[_dataColumnMainGroup] = mainGroupName;

                //Заполняем строку "подгруппа"
                row[_dataColumnSubGroup] = subGroupName;

                //Заполняем строку "название параметра"
                row[_dataColumnName] = settingsName;

                //Заполняем строку "тип параметра"
                row[_dataColumnType] = typeParameter;

                if (typeParameter == "System.Int32" || typeParameter == "System.Boolean" || typeParameter == "System.String")
                {
                    //Заполняем строку"объект(аргумент)":
                    row[_dataColumnValue] = parameter.ToString();
                }
                else
                {
                    //Сериализатор
                    var xmls = new XmlSerializer(parameter.GetType());
                    //Открываем поток в памяти.
                    var ms = new MemoryStream();
                    //XML сериализация значения.
                    xmls.Serialize(ms, parameter);
                    ms.Position = 0;
                    //Записываем значение в DataTable
                    row[_dataColumnValue] = Encoding.Default.GetString(ms.ToArray()).Replace("\r\n", " ");
                }
                #endregion
                DataSource.Rows.Add(row);
                DataSource.EndLoadData();
                return true;
            }
            catch (Exception err)
            {
                InternalError.PutError(InternalErrorStruct.ErrorType.NonSpecific, "Добавление настройки: " + name, err.Message, "Менеджер настроек");
                return false;
            }
        }

        /// <summary>
        /// Loads the setting into the editor, then attaches a handler that writes edits back and
        /// saves through GlobalSettings. Each call attaches another handler, and a null control is
        /// ignored.
        /// </summary>
        public void Bind<T>(DevExpress.XtraEditors.BaseEdit control, string mainGroup, string subGroup, string name, object defaultValue = null)
        {
            if (control == null)
                return;

            try
            {
                // A throwing typed read leaves the editor showing defaultValue as given.
                control.EditValue = ReadSetting<T>(mainGroup, subGroup, name, defaultValue);
            }
            catch (Exception)
            {
                control.EditValue = defaultValue;
            }

            if (control is DevExpress.XtraEditors.CheckEdit)
            {
                // Check boxes save on every value change.
                control.EditValueChanged += (o, e) =>
                {
                    WriteSetting(mainGroup, subGroup, name, control.EditValue);
                    GlobalSettings.Save();
                };
            }
            else if (control is DevExpress.XtraEditors.SpinEdit)
            {
                control.EditValueChanged += (o, e) =>
                {
                    // Casting the decimal Value to int drops the fraction, e.g. 3.7 is saved as 3,
                    // so ReadSetting later parses the value as Int32.
                    WriteSetting(mainGroup, subGroup, name, (int)((DevExpress.XtraEditors.SpinEdit)control).Value);
                    GlobalSettings.Save();
                };
            }
            else
            {
                // All other editors save only when they lose focus, not on each keystroke.
                control.LostFocus += (o, e) =>
                {
                    WriteSetting(mainGroup, subGroup, name, control.EditValue);
                    GlobalSettings.Save();
                };
            }
        }

        #endregion
    }
}
