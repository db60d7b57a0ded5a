/*
 * Turns one inverter change record into event rows and passes each row to
 * EventPublish.DataToProtocols for the MySQL target. r2Changed reads the record's DataToSQL list
 * by fixed positions into a DataToEnventSQL, then calls EventToSQL. EventToSQL picks a branch from
 * three things: the control flag, the vector type, and whether the alarm and fault codes equal
 * "0". Every row is built in one shared ArrayList, which is assigned to the publish structure,
 * published, then cleared, so the next row starts empty. When Version is true, codes are
 * translated by Eventr2, EventFault or EventAlarm and rows have 12 fields; otherwise rows have 10
 * fields with literal labels.
 */
using InverterEdgeV32netcore;
using static InverterEdgeV32netcore.MethodLibrary;
using System.Collections;
using System.Text.RegularExpressions;
namespace InverterEdgeV32netcore
{
    public partial class InverterEdgeV32
    {
        public partial class Program
        {
            /// <summary>
            /// Publishes the rows for one record. The outer test splits on the control flag. A flag
            /// of "0" is handled only when VectorType contains "LM", so a "0" record without "LM"
            /// publishes nothing. Any other flag is handled whatever the type. Inside each outer
            /// branch, the four alarm/fault tests are mutually exclusive, so exactly one of them
            /// runs. An exception stops any remaining rows; it is logged in the catch below and not
            /// rethrown.
            /// </summary>
            public static void EventToSQL(DataToEnventSQL r2EventToSQL)//事件刷新
            {
                // Row under construction. The four header fields added next (device, vector, date,
                // time) serve the first row only; the loops and the later alarm rows clear and
                // rebuild them.
                ArrayList data = [];//用于连接MySQL的字段数组集合
                // Carries the target database, table and the row; its DatatoMySQL is pointed at
                // data before every publish call.
                EventPublish.DataToProtocolStruct dataToProtocolMySQL = new();//转发MySQL数据结构体
                string Date, nowDataSheetName;
                // Invariant culture keeps "/" as the date separator whatever the machine locale
                // is, and the table name below relies on that.
                Date = DateTime.Now.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture);
                // Takes the first 7 characters (year and month) and swaps the slash, so yyyy/MM/dd
                // becomes yyyy_MM and all rows for a month go to one table.
                nowDataSheetName = Date.ToString().Substring(0, 7).Replace("/", "_");//用于表的名称，替换了 "/"
                data.Add(r2EventToSQL.Devicename);
                data.Add(r2EventToSQL.Vectorname);
                data.Add(Date);
                DateTime rowTime = DateTime.Now.ToLocalTime();
                // Time column. For example, 14:03:07 plus 5 milliseconds gives "14:03:07 5ms"; the
                // milliseconds are not zero-padded.
                data.Add(string.Format("{0:HH:mm:ss}", rowTime) + " " + rowTime.Millisecond.ToString() + "ms");
                dataToProtocolMySQL.DeviceName = r2EventToSQL.Devicename.ToString();
                dataToProtocolMySQL.InverterName = r2EventToSQL.Vectorname.ToString();
                dataToProtocolMySQL.SQLname = SQLname;
                // Event table prefix plus the month suffix; the same name is used below to look up
                // earlier alarm counts.
                dataToProtocolMySQL.SQLTableName = Program.SQLEventDataSheetName + nowDataSheetName;
                // Set once here, so every row published by this call carries Update false.
                dataToProtocolMySQL.Update = false;
                try
                {
                    // String.Contains is ordinal and case-sensitive, so only the exact uppercase
                    // "LM" matches.
                    if (r2EventToSQL.Controlvalid == "0" && r2EventToSQL.VectorType.Contains( "LM"))
                    {
                        // Plain status change: no alarm and no fault, so one row is built from the
                        // status.
                        if (r2EventToSQL.Alarmcode == "0" && r2EventToSQL.Faultcode == "0")
                        {
                            // On the versioned path, indexes 0 to 5 and 8 are read, so Eventr2
                            // must return at least 9 entries there; the other path reads only 0
                            // and 1.
                            string[] Eventr2value = Eventr2(r2EventToSQL.Version, r2EventToSQL.VectorType, r2EventToSQL.Status);//状态机转换
                            if (r2EventToSQL.Version)
                            {
                                // Versioned layout after the header: [4], [5], [2], a detail
                                // column, [3], "-", [0], [1]. The fault and alarm paths keep this
                                // order, placing the fault suffix or the alarm count in the detail
                                // column.
                                data.Add(Eventr2value[4]);
                                data.Add(Eventr2value[5]);
                                data.Add(Eventr2value[2]);
                                data.Add(Eventr2value[8]);
                                data.Add(Eventr2value[3]);
                                data.Add("-");
                                data.Add(Eventr2value[0]);
                                data.Add(Eventr2value[1]);
                            }
                            else
                            {
                                // Unversioned layout: two status texts, three "0" placeholders and
                                // "-", giving 10 fields in total.
                                data.Add(Eventr2value[0]);
                                data.Add(Eventr2value[1]);
                                data.Add("0");
                                data.Add("0");
                                data.Add("0");
                                data.Add("-");
                            }

                            // Publish the row, then clear it so later branches start from an empty
                            // list.
                            dataToProtocolMySQL.DatatoMySQL = data;
                            EventPublish.DataToProtocols(dataToProtocolMySQL);
                            data.Clear();
                        }
                        
                        // Fault without alarm.
                        if (r2EventToSQL.Alarmcode == "0" && r2EventToSQL.Faultcode != "0")
                        {
                           
                            if (r2EventToSQL.Version)
                            {
                                // Drops the four header fields added at the top, because each
                                // fault item rebuilds its own header with its own time.
                                data.Clear();
                                // Each item returned by SplitByColon becomes a separate row. If no
                                // items come back, nothing is published on this path.
                                var x = SplitByColon(r2EventToSQL.Faultcode);
                                foreach (var iii in x)
                                {
                                    // An item must contain '-'. The part before it carries the
                                    // code, and the part after it fills the detail column. For
                                    // example, "A12-3" gives code 12 and detail 3. An item without
                                    // '-' throws on eventparts[1], and the catch ends the call.
                                    var eventparts = iii.ToString().Split('-');
                                    // Removes every non-digit so that only the number reaches
                                    // EventFault; EventFault must return at least 6 entries, since
                                    // indexes 0 to 5 are read.
                                    var eventcode = Regex.Replace(eventparts[0], @"\D", "");
                                    var Eventvalue = EventFault(eventcode);
                                    data.Add(r2EventToSQL.Devicename);
                                    data.Add(r2EventToSQL.Vectorname);
                                    data.Add(Date);
                                    // The clock is re-read for each row, so each row is stamped
                                    // when it is built.
                                    rowTime = DateTime.Now.ToLocalTime();
                                    data.Add(string.Format("{0:HH:mm:ss}", rowTime) + " " + rowTime.Millisecond.ToString() + "ms");
                                    data.Add(Eventvalue[4]);
                                    data.Add(Eventvalue[5]);
                                    data.Add(Eventvalue[2]);
                                    data.Add(eventparts[1].ToString());
                                    data.Add(Eventvalue[3]);
                                    data.Add("-");
                                    data.Add(Eventvalue[0]);
                                    data.Add(Eventvalue[1]);
                                    dataToProtocolMySQL.DatatoMySQL = data;
                                    EventPublish.DataToProtocols(dataToProtocolMySQL);
                                    data.Clear();
                                }
                            }
                            else
                            {
                                // Unversioned: one row keeps the top header and carries the whole
                                // raw fault code; the item list is not split. The "2" in the fifth
                                // added position marks a fault, where status rows put "0" and
                                // alarm rows put "1".
                                data.Add("故障");
                                data.Add("Fault");
                                data.Add(r2EventToSQL.Faultcode.ToString());
                                data.Add("0");
                                data.Add("2");
                                data.Add("-");
                                dataToProtocolMySQL.DatatoMySQL = data;
                                EventPublish.DataToProtocols(dataToProtocolMySQL);
                                data.Clear();
                            }

                        }

                        // Alarm without fault.
                        if (r2EventToSQL.Alarmcode != "0" && r2EventToSQL.Faultcode == "0")
                        {
                            // Earlier count for this alarm code, device and vector in this month's
                            // table. It is fetched before either layout is chosen, so both layouts
                            // can use it.
                            int time = MySQL.GetAlarmFromEventRecord(SQLname, dataToProtocolMySQL.SQLTableName, r2EventToSQL.Alarmcode, r2EventToSQL.Devicename, r2EventToSQL.Vectorname);
                            if (r2EventToSQL.Version)
                            {
                                // The alarm code is reduced to its digits before lookup, the same
                                // way as fault codes.
                                string[] Eventvalue = EventAlarm(Regex.Replace(r2EventToSQL.Alarmcode, @"\D", ""));
                                
                                // Both branches add one, so -1 becomes 0 and a count of 4 becomes
                                // 5; the -1 case gets no special treatment.
                                if (time == -1)
                                {
                                    time++;
                                }
                                else
                                {
                                    time++;
                                }
                                //保存到Mysql
                                data.Add(Eventvalue[4]);
                                data.Add(Eventvalue[5]);
                                data.Add(Eventvalue[2]);
                                // The incremented count goes in the detail column.
                                data.Add(time.ToString());
                                data.Add(Eventvalue[3]);
                                data.Add("-");
                                data.Add(Eventvalue[0]);
                                data.Add(Eventvalue[1]);
                            }
                            else
                            {
                                // Unversioned alarm row: the looked-up count is written without
                                // the increment, followed by DataToSQL[6], the same source entry
                                // that r2Changed uses for Alarmcode.
                                data.Add("报警");
                                data.Add("Alarm");
                                data.Add(time.ToString());
                                data.Add(r2EventToSQL.DataToSQL[6].ToString());
                                data.Add("1");
                                data.Add("-");
                            }
                            // This single publish serves both layouts of the alarm-only case.
                            dataToProtocolMySQL.DatatoMySQL = data;
                            EventPublish.DataToProtocols(dataToProtocolMySQL);
                            data.Clear();
                        }
                        // Alarm and fault together: the fault rows are published first, then one
                        // alarm row.
                        if (r2EventToSQL.Alarmcode != "0" && r2EventToSQL.Faultcode != "0")
                        {
                            // The alarm count is read before any fault row of this record is
                            // published.
                            int time = MySQL.GetAlarmFromEventRecord(SQLname, dataToProtocolMySQL.SQLTableName, r2EventToSQL.Alarmcode, r2EventToSQL.Devicename, r2EventToSQL.Vectorname);
                            if (r2EventToSQL.Version)
                            {
                                // Clears the top header; fault rows and the alarm row each build
                                // their own.
                                data.Clear();
                                // Same per-item fault rows as the fault-only case.
                                var x = SplitByColon(r2EventToSQL.Faultcode);
                                foreach (var iii in x)
                                {
                                    var eventparts = iii.ToString().Split('-');
                                    var eventcode = Regex.Replace(eventparts[0], @"\D", "");
                                    var Eventvalue = EventFault(eventcode);
                                    data.Add(r2EventToSQL.Devicename);
                                    data.Add(r2EventToSQL.Vectorname);
                                    data.Add(Date);
                                    rowTime = DateTime.Now.ToLocalTime();
                                    data.Add(string.Format("{0:HH:mm:ss}", rowTime) + " " + rowTime.Millisecond.ToString() + "ms");
                                    data.Add(Eventvalue[4]);
                                    data.Add(Eventvalue[5]);
                                    data.Add(Eventvalue[2]);
                                    data.Add(eventparts[1].ToString());
                                    data.Add(Eventvalue[3]);
                                    data.Add("-");
                                    data.Add(Eventvalue[0]);
                                    data.Add(Eventvalue[1]);
                                    dataToProtocolMySQL.DatatoMySQL = data;
                                    EventPublish.DataToProtocols(dataToProtocolMySQL);
                                    data.Clear();
                                }
                                // After the loop, data is empty (cleared by the last pass, or by
                                // the Clear above if there were no items), so the alarm row
                                // rebuilds its header with a fresh time.
                                data.Add(r2EventToSQL.Devicename);
                                data.Add(r2EventToSQL.Vectorname);
                                data.Add(Date);
                                rowTime = DateTime.Now.ToLocalTime();
                                data.Add(string.Format("{0:HH:mm:ss}", rowTime) + " " + rowTime.Millisecond.ToString() + "ms");
                                // Same digit-only alarm lookup as the alarm-only case.
                                string[] AlarmEventvalue = EventAlarm(Regex.Replace(r2EventToSQL.Alarmcode, @"\D", ""));
                                //保存到Mysql
                                if (time == -1)
                                {
                                    // Adds one on both branches, as in the alarm-only case: -1
                                    // becomes 0.
                                    time++;
                                }
                                else
                                {
                                    time++;
                                }
                                data.Add(AlarmEventvalue[4]);
                                data.Add(AlarmEventvalue[5]);
                                data.Add(AlarmEventvalue[2]);
                                // Incremented count in the detail column of the alarm row.
                                data.Add(time.ToString());
                                data.Add(AlarmEventvalue[3]);
                                data.Add("-");
                                data.Add(AlarmEventvalue[0]);
                                data.Add(AlarmEventvalue[1]);
                                dataToProtocolMySQL.DatatoMySQL = data;
                                EventPublish.DataToProtocols(dataToProtocolMySQL);
                                data.Clear();
                            }
                            else
                            {
                                // Unversioned: the fault row uses DataToSQL[5], the entry
                                // r2Changed also maps to Faultcode, and keeps the top header.
                                data.Add("故障");
                                data.Add("Fault");
                                data.Add(r2EventToSQL.DataToSQL[5].ToString());
                                data.Add("0");
                                data.Add("2");
                                data.Add("-");
                                dataToProtocolMySQL.DatatoMySQL = data;
                                EventPublish.DataToProtocols(dataToProtocolMySQL);
                                data.Clear();
                                // The alarm row's header is copied from the first four entries of
                                // the source list instead of being rebuilt from the current clock,
                                // so its date and time come from the record.
                                data.Add(r2EventToSQL.DataToSQL[0]);
                                data.Add(r2EventToSQL.DataToSQL[1]);
                                data.Add(r2EventToSQL.DataToSQL[2]);
                                data.Add(r2EventToSQL.DataToSQL[3]);
                                data.Add("报警");
                                data.Add("Alarm");
                                // Count written without the increment, as in the unversioned
                                // alarm-only row.
                                data.Add(time.ToString());
                                data.Add(r2EventToSQL.DataToSQL[6].ToString());
                                data.Add("1");
                                data.Add("-");
                                dataToProtocolMySQL.DatatoMySQL = data;
                                EventPublish.DataToProtocols(dataToProtocolMySQL);
                                data.Clear();
                            }
                        }
                    }

                    // Every control flag other than "0" lands here with no vector type test. The
                    // four alarm/fault cases mirror the "LM" branch, differing only in the
                    // unversioned alarm rows.
                    if (r2EventToSQL.Controlvalid != "0" )
                    {
                        // Status row, built as in the "LM" branch.
                        if (r2EventToSQL.Alarmcode == "0" && r2EventToSQL.Faultcode == "0")
                        {
                            // Same Eventr2 translation and index needs as in the "LM" branch.
                            string[] Eventr2value = Eventr2(r2EventToSQL.Version, r2EventToSQL.VectorType, r2EventToSQL.Status);//状态机转换

                            if (r2EventToSQL.Version)
                            {
                                data.Add(Eventr2value[4]);
                                data.Add(Eventr2value[5]);
                                data.Add(Eventr2value[2]);
                                data.Add(Eventr2value[8]);
                                data.Add(Eventr2value[3]);
                                data.Add("-");
                                data.Add(Eventr2value[0]);
                                data.Add(Eventr2value[1]);

                            }
                            else
                            {
                                // Same 10-field unversioned status layout.
                                data.Add(Eventr2value[0]);
                                data.Add(Eventr2value[1]);
                                data.Add("0");
                                data.Add("0");
                                data.Add("0");
                                data.Add("-");

                            }

                            dataToProtocolMySQL.DatatoMySQL = data;
                            EventPublish.DataToProtocols(dataToProtocolMySQL);
                            data.Clear();
                        }

                        // Fault only: per-item rows when versioned, one raw-code row otherwise.
                        if (r2EventToSQL.Alarmcode == "0" && r2EventToSQL.Faultcode != "0")
                        {
                            if (r2EventToSQL.Version)
                            {
                                // Header dropped because every item row rebuilds it.
                                data.Clear();
                                var x = SplitByColon(r2EventToSQL.Faultcode);
                                foreach (var iii in x)
                                {
                                    // Each item needs a '-', as in the "LM" branch, or the catch
                                    // ends the call.
                                    var eventparts = iii.ToString().Split('-');
                                    var eventcode = Regex.Replace(eventparts[0], @"\D", "");
                                    var Eventvalue = EventFault(eventcode);
                                    data.Add(r2EventToSQL.Devicename);
                                    data.Add(r2EventToSQL.Vectorname);
                                    data.Add(Date);
                                    // Fresh time for each fault row.
                                    rowTime = DateTime.Now.ToLocalTime();
                                    data.Add(string.Format("{0:HH:mm:ss}", rowTime) + " " + rowTime.Millisecond.ToString() + "ms");
                                    data.Add(Eventvalue[4]);
                                    data.Add(Eventvalue[5]);
                                    data.Add(Eventvalue[2]);
                                    data.Add(eventparts[1].ToString());
                                    data.Add(Eventvalue[3]);
                                    data.Add("-");
                                    data.Add(Eventvalue[0]);
                                    data.Add(Eventvalue[1]);
                                    dataToProtocolMySQL.DatatoMySQL = data;
                                    EventPublish.DataToProtocols(dataToProtocolMySQL);
                                    data.Clear();
                                }
                            }
                            else
                            {
                                // One row holding the whole fault code, with the "2" marker.
                                data.Add("故障");
                                data.Add("Fault");
                                data.Add(r2EventToSQL.Faultcode.ToString());
                                data.Add("0");
                                data.Add("2");
                                data.Add("-");
                                dataToProtocolMySQL.DatatoMySQL = data;
                                EventPublish.DataToProtocols(dataToProtocolMySQL);
                                data.Clear();
                            }

                        }

                        // Alarm only; the count is fetched here for both layouts.
                        if (r2EventToSQL.Alarmcode != "0" && r2EventToSQL.Faultcode == "0")
                        {
                            int time = MySQL.GetAlarmFromEventRecord(SQLname, dataToProtocolMySQL.SQLTableName, r2EventToSQL.Alarmcode, r2EventToSQL.Devicename, r2EventToSQL.Vectorname);
                            if (r2EventToSQL.Version)
                            {
                                string[] Eventvalue = EventAlarm(Regex.Replace(r2EventToSQL.Alarmcode, @"\D", ""));
                                // -1 becomes 0; any other count goes up by one.
                                if (time == -1)
                                {
                                    time++;
                                }
                                else
                                {
                                    time++;
                                }
                                //保存到Mysql
                                data.Add(Eventvalue[4]);
                                data.Add(Eventvalue[5]);
                                data.Add(Eventvalue[2]);
                                data.Add(time.ToString());
                                data.Add(Eventvalue[3]);
                                data.Add("-");
                                data.Add(Eventvalue[0]);
                                data.Add(Eventvalue[1]);
                            }
                            else
                            {
                                // Unversioned alarm row on this branch: "0" takes the place of the
                                // count, and the raw Alarmcode is written, so the count fetched
                                // above is not used on this path.
                                data.Add("报警");
                                data.Add("Alarm");
                                data.Add("0");
                                data.Add(r2EventToSQL.Alarmcode);
                                data.Add("1");
                                data.Add("-");
                            }
                            dataToProtocolMySQL.DatatoMySQL = data;
                            EventPublish.DataToProtocols(dataToProtocolMySQL);
                            data.Clear();
                        }
                        // Alarm and fault together: fault rows first, then the alarm row.
                        if (r2EventToSQL.Alarmcode != "0" && r2EventToSQL.Faultcode != "0")
                        {
                            // Count read before the fault rows are published.
                            int time = MySQL.GetAlarmFromEventRecord(SQLname, dataToProtocolMySQL.SQLTableName, r2EventToSQL.Alarmcode, r2EventToSQL.Devicename, r2EventToSQL.Vectorname);
                            if (r2EventToSQL.Version)
                            {
                                // Header removed; each row below builds its own.
                                data.Clear();
                                var x = SplitByColon(r2EventToSQL.Faultcode);
                                foreach (var iii in x)
                                {
                                    // Same '-' requirement on each fault item.
                                    var eventparts = iii.ToString().Split('-');
                                    var eventcode = Regex.Replace(eventparts[0], @"\D", "");
                                    var Eventvalue = EventFault(eventcode);
                                    data.Add(r2EventToSQL.Devicename);
                                    data.Add(r2EventToSQL.Vectorname);
                                    data.Add(Date);
                                    rowTime = DateTime.Now.ToLocalTime();
                                    data.Add(string.Format("{0:HH:mm:ss}", rowTime) + " " + rowTime.Millisecond.ToString() + "ms");
                                    data.Add(Eventvalue[4]);
                                    data.Add(Eventvalue[5]);
                                    data.Add(Eventvalue[2]);
                                    data.Add(eventparts[1].ToString());
                                    data.Add(Eventvalue[3]);
                                    data.Add("-");
                                    data.Add(Eventvalue[0]);
                                    data.Add(Eventvalue[1]);
                                    dataToProtocolMySQL.DatatoMySQL = data;
                                    EventPublish.DataToProtocols(dataToProtocolMySQL);
                                    data.Clear();
                                }
                                // data is empty after the loop, so the alarm row gets a new header
                                // and time.
                                data.Add(r2EventToSQL.Devicename);
                                data.Add(r2EventToSQL.Vectorname);
                                data.Add(Date);
                                rowTime = DateTime.Now.ToLocalTime();
                                data.Add(string.Format("{0:HH:mm:ss}", rowTime) + " " + rowTime.Millisecond.ToString() + "ms");
                                string[] AlarmEventvalue = EventAlarm(Regex.Replace(r2EventToSQL.Alarmcode, @"\D", ""));
                                //保存到Mysql
                                
                                if (time == -1)
                                {
                                    // Adds one, as elsewhere: -1 becomes 0.
                                    time++;
                                }
                                else
                                {
                                    time++;
                                }
                                data.Add(AlarmEventvalue[4]);
                                data.Add(AlarmEventvalue[5]);
                                data.Add(AlarmEventvalue[2]);
                                data.Add(time.ToString());
                                data.Add(AlarmEventvalue[3]);
                                data.Add("-");
                                data.Add(AlarmEventvalue[0]);
                                data.Add(AlarmEventvalue[1]);
                                dataToProtocolMySQL.DatatoMySQL = data;
                                EventPublish.DataToProtocols(dataToProtocolMySQL);
                                data.Clear();
                            }
                            else
                            {
                                // Unversioned fault row with the raw Faultcode and the top header.
                                data.Add("故障");
                                data.Add("Fault");
                                data.Add(r2EventToSQL.Faultcode);
                                data.Add("0");
                                data.Add("2");
                                data.Add("-");
                                dataToProtocolMySQL.DatatoMySQL = data;
                                EventPublish.DataToProtocols(dataToProtocolMySQL);
                                data.Clear();
                                // Unlike the "LM" branch, the alarm row's header is rebuilt from
                                // the record fields and the current clock, not copied from
                                // DataToSQL.
                                data.Add(r2EventToSQL.Devicename);
                                data.Add(r2EventToSQL.Vectorname);
                                data.Add(Date);
                                rowTime = DateTime.Now.ToLocalTime();
                                data.Add(string.Format("{0:HH:mm:ss}", rowTime) + " " + rowTime.Millisecond.ToString() + "ms");
                                data.Add("报警");
                                data.Add("Alarm");
                                // "0" instead of a count, and then the raw alarm code, as in this
                                // branch's alarm-only row.
                                data.Add("0");
                                data.Add(r2EventToSQL.Alarmcode);
                                data.Add("1");
                                data.Add("-");
                                dataToProtocolMySQL.DatatoMySQL = data;
                                EventPublish.DataToProtocols(dataToProtocolMySQL);
                                data.Clear();
                            }
                        }
                    }

                }
                catch (Exception)
                {
                    // Joins the fields collected so far, so a row that failed partway shows how
                    // far it got. The cast to string[] requires every stored field to be a string.
                    logger.WriteLog(string.Join(",", (string[])data.ToArray(typeof(string))));
                }
            }
            /// <summary>
            /// Adapts a raw change record: it unpacks DataToSQL by position (0 device, 1 vector, 4
            /// status, 5 fault, 6 alarm, 7 control flag) and calls EventToSQL. The list therefore
            /// needs at least 8 entries.
            /// </summary>
            public static void r2Changed(DataToEvent r2EventToSQL)
            {
                 try
                {
                    // Version comes from V41 rather than from the record, so all records in one
                    // run take the same layout. DataToSQL is also passed whole because the
                    // unversioned alarm rows read it directly.
                    EventToSQL(new DataToEnventSQL()
                    {
                        Devicename = r2EventToSQL.DataToSQL[0].ToString(),
                        Version = V41,
                        Vectorname = r2EventToSQL.DataToSQL[1].ToString(),
                        Status = r2EventToSQL.DataToSQL[4].ToString(),
                        Controlvalid = r2EventToSQL.DataToSQL[7].ToString(),
                        Alarmcode = r2EventToSQL.DataToSQL[6].ToString(),
                        Faultcode = r2EventToSQL.DataToSQL[5].ToString(),
                        VectorType = r2EventToSQL.VectorType,
                        DataToSQL = r2EventToSQL.DataToSQL
                    });
                }
                catch (Exception ex)
                {
                    // Catches failures while building the request from the list, plus anything
                    // that escapes EventToSQL, and logs them together with the device and vector
                    // names.
                    logger.WriteLog("记录事件错误" + r2EventToSQL.DataToSQL[0].ToString() + "--" + r2EventToSQL.DataToSQL[1].ToString()+ex);
                }
            }
        }
    }
}
