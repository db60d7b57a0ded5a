/*
 * Reads fixed configuration parameters from groups of drives over S7 clients and turns each
 * drive's values into one row for the inverter parameter table, which it publishes through
 * EventPublish.DataToProtocols. FixParameters loads the existing table once and reads a shared set
 * of values from each group's first drive. It then picks a read layout for each drive by
 * VectorType and builds an ArrayList row: device name, vector name, date, then values. The row is
 * published as an update when the snapshot already has a row with the same device and vector name,
 * and as an insert otherwise. startEXE launches an external executable from a bin folder and
 * blocks until it exits. FixParameters logs every exception; startEXE logs only Win32Exception and
 * lets others propagate.
 */
using static InverterEdgeV32netcore.MethodLibrary;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using Opc.Ua;
using OpcUaHelper;
using System;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Timer = System.Timers.Timer;
namespace InverterEdgeV32netcore
{
    public partial class InverterEdgeV32
    {
        public partial class Program
        {
            /// <summary>
            /// Fixparameters is indexed [group][drive]. Each drive entry supplies its S7 Client,
            /// the InverterNo of its first parameters entry, DeviceName, VectorName, VectorType,
            /// P505 and P2000. The parameter tables (CUfixparameters, MMfixparameters and the rest)
            /// are two-column arrays of parameter number and data type, so Length/2 is their row
            /// count. All work sits in one try block: the first exception stops every remaining
            /// drive and group, and it is only logged.
            /// </summary>
            public static void FixParameters(ThreadParameterStruct[][] Fixparameters)
            {
                // A single instance is reused for every publish in the call, so fields set for one
                // drive stay in place until a later drive overwrites them. The catch block also
                // reads it to log the last assigned row.
                EventPublish.DataToProtocolStruct dataToProtocol = new EventPublish.DataToProtocolStruct();
                try
                {
                    // Loaded once, before any drive is read. Every update-or-insert decision below
                    // compares against this snapshot, using column 1 as the device name and column
                    // 2 as the vector name. Rows published during this call do not appear in it.
                    DataTable dataTable = MySQL.ReadDataFromSQL(SQLname, SQLInverterParameter);
                    for (int i = 0; i < Fixparameters.Count(); i++)
                    {
                        // The length comes from the CU table's row count; for example, a 3x2 table
                        // has Length 6 and gives 3 entries.
                        MethodLibrary.ParameterStruct[] parameterStructsCU = new MethodLibrary.ParameterStruct[CUfixparameters.Length/2];
                        // A group with no drives is skipped entirely, including the shared CU
                        // read. Otherwise the group's first drive must have at least one
                        // parameters entry.
                        if (Fixparameters[i].Count() != 0)
                        {
                            MethodLibrary.ReadWriteResult client_result = new MethodLibrary.ReadWriteResult();
                            // Every entry takes the first drive's InverterNo and ParameterIndex 0,
                            // with the number and type from the matching CU table row.
                            for (int k = 0; k < CUfixparameters.Length/2; k++)
                            {
                                parameterStructsCU[k].InverterNo = Fixparameters[i][0].parameters[0].InverterNo;
                                parameterStructsCU[k].ParameterNo = CUfixparameters[k, 0];
                                parameterStructsCU[k].ParameterDataType = CUfixparameters[k, 1];
                                parameterStructsCU[k].ParameterIndex = 0;
                            }
                            // Issued once per group against the first drive's client. Its
                            // Readresult[0] and Readresult[1] go into every drive row of the
                            // group, at positions that differ by branch.
                            client_result = MethodLibrary.ReadInverterParameterwithIndexbyS7(Fixparameters[i][0].Client, parameterStructsCU);
                            // Each drive is handled on its own, reading through its own Client,
                            // and gets a fresh row list.
                            for (int j = 0; j < Fixparameters[i].Count(); j++)
                            {
                                // Sized for the full MM table. Slots that are not read stay
                                // default until they are filled with placeholders.
                                MethodLibrary.ParameterStruct[] parameterStructsMM = new MethodLibrary.ParameterStruct[MMfixparameters.Length/2];
                                MethodLibrary.ParameterStruct[] parameterStructs;
                                // Row under construction. Slots 0 to 2 always hold device name,
                                // vector name and today's date, and every branch appends its
                                // values after them.
                                ArrayList datatoMySQLforMM = new ArrayList();
                                MethodLibrary.ReadWriteResult client_Result;
                                client_Result= new MethodLibrary.ReadWriteResult();
                                datatoMySQLforMM.Add(Fixparameters[i][j].DeviceName);
                                datatoMySQLforMM.Add(Fixparameters[i][j].VectorName);
                                // The quoted slashes keep the separator literal, so the date is
                                // written with '/' whatever the current culture's date separator
                                // is.
                                datatoMySQLforMM.Add(string.Format("{0:yyyy'/'MM'/'dd}", DateTime.Now.ToLocalTime()));
                                // These types share the MM table layout. Each VectorType test
                                // below is a separate if, so a type that matches none of them gets
                                // no read and no row.
                                if (Fixparameters[i][j].VectorType == "S120MM" || Fixparameters[i][j].VectorType == "G120" || Fixparameters[i][j].VectorType == "G150MM" || Fixparameters[i][j].VectorType ==
                                    "G130MM" || Fixparameters[i][j].VectorType == "GL150MM" || Fixparameters[i][j].VectorType == "GM150MM" || Fixparameters[i][j].VectorType == "V90MM")
                                {
                                    // Parameter 1300 is read on its own first because its value
                                    // decides how the MM table is split into two reads.
                                    MethodLibrary.ParameterStruct[] parameterStructs2 = new MethodLibrary.ParameterStruct[1];
                                    parameterStructs2[0].ParameterNo = "1300";
                                    parameterStructs2[0].InverterNo = Fixparameters[i][j].parameters[0].InverterNo;
                                    parameterStructs2[0].ParameterDataType = "i16";
                                    parameterStructs2[0].ParameterIndex = 0;
                                    // Only Readresult[0] of this single-entry read is used, in the
                                    // comparison below.
                                    MethodLibrary.ReadWriteResult client_r = MethodLibrary.ReadInverterParameterwithIndexbyS7(Fixparameters[i][j].Client, parameterStructs2);
                                    // Parameter 306 is read only for its value, which multiplies
                                    // row slots 13 and 14 just before publishing.
                                    MethodLibrary.ParameterStruct[] parameterStructs3 = new MethodLibrary.ParameterStruct[1];
                                    parameterStructs3[0].ParameterDataType = "u16";
                                    parameterStructs3[0].ParameterNo = "306";
                                    parameterStructs3[0].ParameterIndex = 0;
                                    parameterStructs3[0].InverterNo = Fixparameters[i][j].parameters[0].InverterNo;
                                    MethodLibrary.ReadWriteResult client_r3 = MethodLibrary.ReadInverterParameterwithIndexbyS7(Fixparameters[i][j].Client, parameterStructs3);
                                    int row_count = 0;
                                    int row_index = 0;
                                    bool row17_add = false;
                                    // With a value below 20, table rows 0 to 12 are read first,
                                    // slots 13 to 16 get the placeholder "0.1", and rows 17 onward
                                    // form the second read. With 20 or more, rows 0 to 15 and then
                                    // 16 onward are read, leaving no gap. Convert.ToInt16 throws
                                    // on a non-numeric result, and the catch then ends the whole
                                    // call.
                                    if (Convert.ToInt16(client_r.Readresult[0]) < 20)
                                    {
                                        row_count = 13;
                                        row_index = 17;
                                        row17_add = true;
                                    }
                                    else
                                    {
                                        row_count = 16;
                                        row_index = 16;
                                        row17_add = false;
                                    }
                                    // The first request covers table rows 0 to row_count - 1.
                                    parameterStructs = new MethodLibrary.ParameterStruct[row_count];
                                    // Each entry takes the drive's InverterNo and index 0; the
                                    // number and type come from MM table row i2.
                                    for (int i2 = 0; i2 < row_count; i2++)
                                    {
                                        parameterStructs[i2].InverterNo = Fixparameters[i][j].parameters[0].InverterNo;
                                        parameterStructs[i2].ParameterNo = MMfixparameters[i2, 0];
                                        parameterStructs[i2].ParameterDataType = MMfixparameters[i2, 1];
                                        parameterStructs[i2].ParameterIndex = 0;
                                    }
                                    client_Result = MethodLibrary.ReadInverterParameterwithIndexbyS7(Fixparameters[i][j].Client, parameterStructs);
                                    // Readresult holds one value per requested entry in request
                                    // order, so its q-th value maps back to table row q.
                                    for (int q = 0; q < row_count; q++)
                                    {
                                        parameterStructsMM[q].InverterNo = parameterStructs[q].InverterNo;
                                        parameterStructsMM[q].ParameterNo = parameterStructs[q].ParameterNo;
                                        parameterStructsMM[q].ParameterValue = client_Result.Readresult[q];
                                    }

                                    
                                    // When only 13 rows were read, slots 13, 14 and 15 are filled
                                    // with "0.1", so the row keeps the same shape as in the 16-row
                                    // case. These slots carry no ParameterNo or InverterNo.
                                    if (row_count < 16)
                                    {
                                        for (int i2 = 0; i2 < 16 - row_count; i2++)
                                        {
                                            parameterStructsMM[row_count + i2].ParameterValue = "0.1";
                                        }
                                    }
                                    // The second request covers table rows row_index to the end.
                                    // For example, a 25-row table with row_index 17 gives 8
                                    // entries.
                                    parameterStructs = new MethodLibrary.ParameterStruct[MMfixparameters.Length/2 - row_index];
                                    client_Result = new MethodLibrary.ReadWriteResult();
                                    // In the low-value case, slot 16 is the one table row that
                                    // neither read covers, so it gets the same placeholder.
                                    if (row17_add == true)
                                    {
                                        parameterStructsMM[16].ParameterValue = "0.1";
                                    }
                                   
                                    // Entry i2 - row_index of the request describes table row i2,
                                    // so position 0 is always row row_index.
                                    for (int i2 = row_index; i2 < MMfixparameters.Length/2; i2++)
                                    {
                                        parameterStructs[i2 - row_index].InverterNo = Fixparameters[i][j].parameters[0].InverterNo;
                                        parameterStructs[i2 - row_index].ParameterNo = MMfixparameters[i2, 0];
                                        parameterStructs[i2 - row_index].ParameterDataType = MMfixparameters[i2, 1];
                                        parameterStructs[i2 - row_index].ParameterIndex = 0;
                                    }
                                    client_Result = MethodLibrary.ReadInverterParameterwithIndexbyS7(Fixparameters[i][j].Client, parameterStructs);
                                    // Results are written back to their table positions, so
                                    // parameterStructsMM ends up indexed by MM table row, with
                                    // placeholders in any gap.
                                    for (int l = row_index; l < MMfixparameters.Length/2; l++)
                                    {
                                        parameterStructsMM[l].InverterNo = parameterStructs[l - row_index].InverterNo;
                                        parameterStructsMM[l].ParameterNo = parameterStructs[l - row_index].ParameterNo;
                                        parameterStructsMM[l].ParameterValue = client_Result.Readresult[l - row_index];
                                    }
                                    // Row layout: slots 3 and 4 are MM rows 0 and 1 and slot 5 is
                                    // the group's CU value 1. MM rows 2 onward follow, so MM row k
                                    // sits at slot k + 4: row 8 is at slot 12 and rows 11 to 16
                                    // are at slots 15 to 20.
                                    datatoMySQLforMM.Add(parameterStructsMM[0].ParameterValue);
                                    datatoMySQLforMM.Add(parameterStructsMM[1].ParameterValue);
                                    datatoMySQLforMM.Add(client_result.Readresult[1]);
                                    // For G120 drives, MM rows 2 and 3 are set to "0" before being
                                    // copied, so slots 6 and 7 of the row hold "0".
                                    if (Fixparameters[i][j].VectorType == "G120")
                                    {
                                        parameterStructsMM[2].ParameterValue = "0";
                                        parameterStructsMM[3].ParameterValue = "0";
                                    }
                                    // Together with the next line this appends MM rows 2 through
                                    // the last, in order; the split into two reads adds nothing
                                    // between them.
                                    for (int i4 = 2; i4 < MMfixparameters.Length/2 - 1; i4++)
                                    {
                                        datatoMySQLforMM.Add(parameterStructsMM[i4].ParameterValue);
                                    }
                                    datatoMySQLforMM.Add(parameterStructsMM[MMfixparameters.Length/2 - 1].ParameterValue);
                                    // The group's CU value 0 closes the row, giving N + 5 entries
                                    // for an N-row MM table.
                                    datatoMySQLforMM.Add(client_result.Readresult[0]);
                                    bool check = false;
                                    // The first matching row triggers the update publish. A drive
                                    // with no matching row falls through to the insert below.
                                    for (int j3 = 0; j3 < dataTable.Rows.Count && !check; j3++)
                                    {
                                        // A drive matches when column 1 equals DeviceName and
                                        // column 2 equals VectorName, compared as strings.
                                        if (dataTable.Rows[j3][1].ToString() == Fixparameters[i][j].DeviceName && dataTable.Rows[j3][2].ToString() == Fixparameters[i][j].VectorName)
                                        {
                                            dataToProtocol.SQLname = SQLname;
                                            dataToProtocol.SQLTableName = SQLInverterParameter;
                                            // When P505 is "2", slots 12 and 15 to 20 are scaled
                                            // by a P2000 entry divided by 100 and rounded to two
                                            // decimals. Slot 12 uses P2000[2], 15 and 16 use
                                            // P2000[0], 17 and 18 use P2000[4], and 19 and 20 use
                                            // P2000[3]. For example, 50 with P2000[2] of 1500
                                            // gives 50 * 1500 / 100 = 750, stored as "750.00".
                                            // Parsing uses the current culture here.
                                            if (Fixparameters[i][j].P505 == "2")
                                            {
                                                datatoMySQLforMM[12] = (Convert.ToSingle(datatoMySQLforMM[12]) * Convert.ToSingle(Fixparameters[i][j].P2000[2]) / 100).ToString("0.00");
                                                datatoMySQLforMM[15] = (Convert.ToSingle(datatoMySQLforMM[15]) * Convert.ToSingle(Fixparameters[i][j].P2000[0]) / 100).ToString("0.00");
                                                datatoMySQLforMM[16] = (Convert.ToSingle(datatoMySQLforMM[16]) * Convert.ToSingle(Fixparameters[i][j].P2000[0]) / 100).ToString("0.00");
                                                datatoMySQLforMM[17] = (Convert.ToSingle(datatoMySQLforMM[17]) * Convert.ToSingle(Fixparameters[i][j].P2000[4]) / 100).ToString("0.00");
                                                datatoMySQLforMM[18] = (Convert.ToSingle(datatoMySQLforMM[18]) * Convert.ToSingle(Fixparameters[i][j].P2000[4]) / 100).ToString("0.00");
                                                datatoMySQLforMM[19] = (Convert.ToSingle(datatoMySQLforMM[19]) * Convert.ToSingle(Fixparameters[i][j].P2000[3]) / 100).ToString("0.00");
                                                datatoMySQLforMM[20] = (Convert.ToSingle(datatoMySQLforMM[20]) * Convert.ToSingle(Fixparameters[i][j].P2000[3]) / 100).ToString("0.00");
                                                dataToProtocol.DatatoMySQL = datatoMySQLforMM;
                                            }
                                            else
                                            {
                                                dataToProtocol.DatatoMySQL = datatoMySQLforMM;
                                            }

                                            // The update publish also carries DeviceName and
                                            // InverterName; the insert path below sets neither.
                                            dataToProtocol.Update = true;
                                            dataToProtocol.DeviceName = Fixparameters[i][j].DeviceName;
                                            dataToProtocol.InverterName = Fixparameters[i][j].VectorName;
                                            // Slots 13 and 14 are multiplied by the parameter 306
                                            // value after DatatoMySQL was assigned. ArrayList is a
                                            // reference type, so the field points at this same
                                            // list and the scaled values are what DataToProtocols
                                            // receives. Example: 0.5 times 4 gives "2". These
                                            // slots are scaled whatever P505 is.
                                            datatoMySQLforMM[13] = (Convert.ToSingle(datatoMySQLforMM[13]) * Convert.ToInt16(client_r3.Readresult[0])).ToString();
                                            datatoMySQLforMM[14] = (Convert.ToSingle(datatoMySQLforMM[14]) * Convert.ToInt16(client_r3.Readresult[0])).ToString();

                                            EventPublish.DataToProtocols(dataToProtocol);
                                            // Setting check also ends the search loop, so at most
                                            // one update is published for an MM drive.
                                            check = true;
                                        }
                                    }
                                    // No snapshot row matched, so the same row is published with
                                    // Update false.
                                    if (check == false)
                                    {
                                        dataToProtocol.SQLname = SQLname;
                                        dataToProtocol.SQLTableName = SQLInverterParameter;
                                        if (Fixparameters[i][j].P505 == "2")
                                        {
                                            datatoMySQLforMM[12] = (Convert.ToSingle(datatoMySQLforMM[12]) * Convert.ToSingle(Fixparameters[i][j].P2000[2]) / 100).ToString("0.00");
                                            datatoMySQLforMM[15] = (Convert.ToSingle(datatoMySQLforMM[15]) * Convert.ToSingle(Fixparameters[i][j].P2000[0]) / 100).ToString("0.00");
                                            datatoMySQLforMM[16] = (Convert.ToSingle(datatoMySQLforMM[16]) * Convert.ToSingle(Fixparameters[i][j].P2000[0]) / 100).ToString("0.00");
                                            datatoMySQLforMM[17] = (Convert.ToSingle(datatoMySQLforMM[17]) * Convert.ToSingle(Fixparameters[i][j].P2000[4]) / 100).ToString("0.00");
                                            datatoMySQLforMM[18] = (Convert.ToSingle(datatoMySQLforMM[18]) * Convert.ToSingle(Fixparameters[i][j].P2000[4]) / 100).ToString("0.00");
                                            datatoMySQLforMM[19] = (Convert.ToSingle(datatoMySQLforMM[19]) * Convert.ToSingle(Fixparameters[i][j].P2000[3]) / 100).ToString("0.00");
                                            datatoMySQLforMM[20] = (Convert.ToSingle(datatoMySQLforMM[20]) * Convert.ToSingle(Fixparameters[i][j].P2000[3]) / 100).ToString("0.00");
                                            dataToProtocol.DatatoMySQL = datatoMySQLforMM;
                                        }
                                        else
                                        {
                                            dataToProtocol.DatatoMySQL = datatoMySQLforMM;
                                        }
                                        // This is the same parameter 306 scaling as the update
                                        // path. It runs after the P2000 scaling, which leaves
                                        // slots 13 and 14 untouched.
                                        datatoMySQLforMM[13] = (Convert.ToSingle(datatoMySQLforMM[13]) * Convert.ToInt16(client_r3.Readresult[0])).ToString();
                                        datatoMySQLforMM[14] = (Convert.ToSingle(datatoMySQLforMM[14]) * Convert.ToInt16(client_r3.Readresult[0])).ToString() ;

                                        dataToProtocol.Update = false;
                                        EventPublish.DataToProtocols(dataToProtocol);
                                    }
                                    // Clear empties the very list that dataToProtocol.DatatoMySQL
                                    // still refers to. If a later drive fails before reassigning
                                    // that field, the catch therefore logs an empty join.
                                    datatoMySQLforMM.Clear();
                                }

                                // SL150MM reads its whole table in one request, and its row mixes
                                // read values with fixed "0" entries.
                                if (Fixparameters[i][j].VectorType == "SL150MM")
                                {

                                    MethodLibrary.ParameterStruct[] parameterStructsSL = new MethodLibrary.ParameterStruct[SL150MMfixparameters.Length/2];
                                    for (int k = 0; k < SL150MMfixparameters.Length/2; k++)
                                    {
                                        parameterStructsSL[k].ParameterDataType = SL150MMfixparameters[k, 1];
                                        parameterStructsSL[k].ParameterIndex = 0;
                                        parameterStructsSL[k].ParameterNo = SL150MMfixparameters[k, 0];
                                        parameterStructsSL[k].InverterNo = Fixparameters[i][j].parameters[0].InverterNo;
                                    }
                                    // Read through the drive's own client. Each row value below is
                                    // taken from this result by table row position.
                                    MethodLibrary.ReadWriteResult client_resultSL = MethodLibrary.ReadInverterParameterwithIndexbyS7(Fixparameters[i][j].Client, parameterStructsSL);
                                    // Parameters 1641 and 390 are read as floats to produce the
                                    // value for slot 3.
                                    MethodLibrary.ParameterStruct[] parameterStructs3 = new MethodLibrary.ParameterStruct[2];
                                    for (int q = 0; q < 2; q++)
                                    {
                                        parameterStructs3[q].ParameterIndex = 0;
                                        parameterStructs3[q].ParameterDataType = "float";
                                        parameterStructs3[q].InverterNo = Fixparameters[i][j].parameters[0].InverterNo;
                                    }
                                    parameterStructs3[0].ParameterNo = "1641";
                                    parameterStructs3[1].ParameterNo = "390";
                                    MethodLibrary.ReadWriteResult client_r3 = MethodLibrary.ReadInverterParameterwithIndexbyS7(Fixparameters[i][j].Client, parameterStructs3);
                                    // On success, slot 3 is their product divided by 100 with two
                                    // decimals; for example, 200 and 50 give "100.00". If this
                                    // read fails the slot is "0", and the row is still built and
                                    // published.
                                    if (client_r3.success == true)
                                    {
                                        string Knwert = (Convert.ToSingle(client_r3.Readresult[0]) * Convert.ToSingle(client_r3.Readresult[1]) / 100).ToString("0.00");
                                        datatoMySQLforMM.Add(Knwert);
                                    }
                                    else
                                    {
                                        datatoMySQLforMM.Add("0");
                                    }
                                    // After slot 3 the row holds "0", the CU value 1, SL rows 0
                                    // and 1, two "0"s, SL rows 2 to M-2, "0", SL row M-1 and then
                                    // the CU value 0. An M-row table therefore gives M + 10
                                    // entries, such as 20 for M = 10.
                                    datatoMySQLforMM.Add("0");
                                    datatoMySQLforMM.Add(client_result.Readresult[1]);
                                    datatoMySQLforMM.Add(client_resultSL.Readresult[0]);
                                    datatoMySQLforMM.Add(client_resultSL.Readresult[1]);
                                    datatoMySQLforMM.Add("0");
                                    datatoMySQLforMM.Add("0");
                                    // Appends M - 3 values, SL rows 2 to M - 2. Row M - 1 is
                                    // appended separately after a "0".
                                    for (int i2 = 0; i2 < SL150MMfixparameters.Length/2 - 3; i2++)
                                    {
                                        datatoMySQLforMM.Add(client_resultSL.Readresult[i2 + 2]);
                                    }
                                    datatoMySQLforMM.Add("0");
                                    datatoMySQLforMM.Add(client_resultSL.Readresult[SL150MMfixparameters.Length/2 - 1]);
                                    datatoMySQLforMM.Add(client_result.Readresult[0]);
                                    bool check = false;
                                    // Unlike the MM branch, this loop does not stop at the first
                                    // match, so each matching snapshot row publishes one update.
                                    for (int L = 0; L < dataTable.Rows.Count; L++)
                                    {
                                        if (dataTable.Rows[L][1].ToString() == Fixparameters[i][j].DeviceName && dataTable.Rows[L][2].ToString() == Fixparameters[i][j].VectorName)
                                        {
                                            dataToProtocol.SQLname = SQLname;
                                            dataToProtocol.SQLTableName = SQLInverterParameter;
                                            dataToProtocol.DatatoMySQL = datatoMySQLforMM;
                                            dataToProtocol.Update = true;
                                            dataToProtocol.DeviceName = Fixparameters[i][j].DeviceName;
                                            dataToProtocol.InverterName = Fixparameters[i][j].VectorName;
                                            EventPublish.DataToProtocols(dataToProtocol);
                                            check = true;
                                        }
                                    }
                                    // Insert only when the snapshot held no row for this device
                                    // and vector name.
                                    if (check == false)
                                    {
                                        dataToProtocol.SQLname = SQLname;
                                        dataToProtocol.SQLTableName = SQLInverterParameter;
                                        dataToProtocol.DatatoMySQL = datatoMySQLforMM;
                                        dataToProtocol.Update = false;
                                        EventPublish.DataToProtocols(dataToProtocol);
                                    }
                                    datatoMySQLforMM.Clear();
                                }
                                if (Fixparameters[i][j].VectorType == "SM150MM")
                                {
                                    // The entries and the count both come from the SM150MM table.
                                    MethodLibrary.ParameterStruct[] parameterStructsSM = new MethodLibrary.ParameterStruct[SM150MMfixparameters.Length/2];
                                    // Every entry gets the drive's InverterNo and index 0, with
                                    // the number and type from SM table row i5.
                                    for (int i5 = 0; i5 < SM150MMfixparameters.Length/2; i5++)
                                    {
                                        parameterStructsSM[i5].ParameterDataType = SM150MMfixparameters[i5, 1];
                                        parameterStructsSM[i5].ParameterIndex = 0;
                                        parameterStructsSM[i5].ParameterNo = SM150MMfixparameters[i5, 0];
                                        parameterStructsSM[i5].InverterNo = Fixparameters[i][j].parameters[0].InverterNo;
                                    }
                                    MethodLibrary.ReadWriteResult client_resultSM = MethodLibrary.ReadInverterParameterwithIndexbyS7(Fixparameters[i][j].Client, parameterStructsSM);
                                    // Layout: SM rows 0 and 1, the CU value 1, SM rows 2 and 3,
                                    // two "0"s, then SM rows 4 to M-2. From row 4 on, SM row k
                                    // therefore sits at slot k + 6.
                                    datatoMySQLforMM.Add(client_resultSM.Readresult[0]);
                                    datatoMySQLforMM.Add(client_resultSM.Readresult[1]);
                                    datatoMySQLforMM.Add(client_result.Readresult[1]);
                                    datatoMySQLforMM.Add(client_resultSM.Readresult[2]);
                                    datatoMySQLforMM.Add(client_resultSM.Readresult[3]);
                                    datatoMySQLforMM.Add("0");
                                    datatoMySQLforMM.Add("0");
                                    // Appends M - 5 values, SM rows 4 to M - 2.
                                    for (int i2 = 0; i2 < SM150MMfixparameters.Length/2 - 5; i2++)
                                    {
                                        datatoMySQLforMM.Add(client_resultSM.Readresult[i2 + 4]);
                                    }
                                    // Slots 12 and 15 to 20 (SM rows 6 and 9 to 14) are scaled by
                                    // P2000 entries divided by 100 on every SM150MM drive, with no
                                    // P505 check. Parsing uses the invariant culture, while the
                                    // "0.00" output follows the current culture. Slot 20 must
                                    // already exist, so the SM table needs at least 16 rows; with
                                    // fewer, the indexer throws and the catch ends the call.
                                    datatoMySQLforMM[12] = (Convert.ToSingle(datatoMySQLforMM[12].ToString(), CultureInfo.InvariantCulture) * Convert.ToSingle(Fixparameters[i][j].P2000[2].ToString(), CultureInfo.InvariantCulture) / 100).ToString("0.00");
                                    datatoMySQLforMM[15] = (Convert.ToSingle(datatoMySQLforMM[15].ToString(), CultureInfo.InvariantCulture) * Convert.ToSingle(Fixparameters[i][j].P2000[0].ToString(), CultureInfo.InvariantCulture) / 100).ToString("0.00");
                                    datatoMySQLforMM[16] = (Convert.ToSingle(datatoMySQLforMM[16].ToString(), CultureInfo.InvariantCulture) * Convert.ToSingle(Fixparameters[i][j].P2000[0].ToString(), CultureInfo.InvariantCulture) / 100).ToString("0.00");
                                    datatoMySQLforMM[17] = (Convert.ToSingle(datatoMySQLforMM[17].ToString(), CultureInfo.InvariantCulture) * Convert.ToSingle(Fixparameters[i][j].P2000[4].ToString(), CultureInfo.InvariantCulture) / 100).ToString("0.00");
                                    datatoMySQLforMM[18] = (Convert.ToSingle(datatoMySQLforMM[18].ToString(), CultureInfo.InvariantCulture) * Convert.ToSingle(Fixparameters[i][j].P2000[4].ToString(), CultureInfo.InvariantCulture) / 100).ToString("0.00");
                                    datatoMySQLforMM[19] = (Convert.ToSingle(datatoMySQLforMM[19].ToString(), CultureInfo.InvariantCulture) * Convert.ToSingle(Fixparameters[i][j].P2000[3].ToString(), CultureInfo.InvariantCulture) / 100).ToString("0.00");
                                    datatoMySQLforMM[20] = (Convert.ToSingle(datatoMySQLforMM[20].ToString(), CultureInfo.InvariantCulture) * Convert.ToSingle(Fixparameters[i][j].P2000[3].ToString(), CultureInfo.InvariantCulture) / 100).ToString("0.00");
                                    // A "0", the last SM row and the group's CU value 0 close the
                                    // row.
                                    datatoMySQLforMM.Add("0");
                                    datatoMySQLforMM.Add(client_resultSM.Readresult[SM150MMfixparameters.Length/2 - 1]);
                                    datatoMySQLforMM.Add(client_result.Readresult[0]);
                                    bool check = false;
                                    // As in the SL150MM branch, each matching snapshot row
                                    // publishes its own update.
                                    for (int L = 0; L < dataTable.Rows.Count; L++)
                                    {
                                        if (dataTable.Rows[L][1].ToString() == Fixparameters[i][j].DeviceName && dataTable.Rows[L][2].ToString() == Fixparameters[i][j].VectorName)
                                        {
                                            dataToProtocol.SQLname = SQLname;
                                            dataToProtocol.SQLTableName = SQLInverterParameter;
                                            dataToProtocol.DatatoMySQL = datatoMySQLforMM;
                                            dataToProtocol.Update = true;
                                            dataToProtocol.DeviceName = Fixparameters[i][j].DeviceName;
                                            dataToProtocol.InverterName = Fixparameters[i][j].VectorName;
                                            EventPublish.DataToProtocols(dataToProtocol);
                                            check = true;
                                        }
                                    }
                                    if (check == false)
                                    {
                                        dataToProtocol.SQLname = SQLname;
                                        dataToProtocol.SQLTableName = SQLInverterParameter;
                                        dataToProtocol.DatatoMySQL = datatoMySQLforMM;
                                        dataToProtocol.Update = false;
                                        EventPublish.DataToProtocols(dataToProtocol);
                                    }
                                    datatoMySQLforMM.Clear();
                                }
                                if (Fixparameters[i][j].VectorType == "GH150MM")
                                {
                                    // The GH table drives one request, with index 0 and the
                                    // drive's InverterNo on every entry.
                                    MethodLibrary.ParameterStruct[] parameterStructsGH = new MethodLibrary.ParameterStruct[GH150MMfixparameters.Length/2];
                                    for (int i6 = 0; i6 < GH150MMfixparameters.Length/2; i6++)
                                    {
                                        parameterStructsGH[i6].ParameterDataType = GH150MMfixparameters[i6, 1];
                                        parameterStructsGH[i6].ParameterIndex = 0;
                                        parameterStructsGH[i6].ParameterNo = GH150MMfixparameters[i6, 0];
                                        parameterStructsGH[i6].InverterNo = Fixparameters[i][j].parameters[0].InverterNo;
                                    }
                                    MethodLibrary.ReadWriteResult client_resultGH = MethodLibrary.ReadInverterParameterwithIndexbyS7(Fixparameters[i][j].Client, parameterStructsGH);
                                    // Slots 3 and 4 are the fixed strings "500" and "2000", not
                                    // read values. Slot 5 is the CU value 1, followed by GH rows 0
                                    // and 1 and three "0"s, one more than SL150MM adds.
                                    datatoMySQLforMM.Add("500");
                                    datatoMySQLforMM.Add("2000");
                                    datatoMySQLforMM.Add(client_result.Readresult[1]);
                                    datatoMySQLforMM.Add(client_resultGH.Readresult[0]);
                                    datatoMySQLforMM.Add(client_resultGH.Readresult[1]);
                                    datatoMySQLforMM.Add("0");
                                    datatoMySQLforMM.Add("0");
                                    datatoMySQLforMM.Add("0");
                                    // Appends G - 3 values, GH rows 2 to G - 2. Then a "0", GH row
                                    // G - 1 and the CU value 0 close the row.
                                    for (int i2 = 0; i2 < GH150MMfixparameters.Length/2 - 3; i2++)
                                    {
                                        datatoMySQLforMM.Add(client_resultGH.Readresult[i2 + 2]);
                                    }
                                    datatoMySQLforMM.Add("0");
                                    datatoMySQLforMM.Add(client_resultGH.Readresult[GH150MMfixparameters.Length/2 - 1]);
                                    datatoMySQLforMM.Add(client_result.Readresult[0]);
                                    bool check = false;
                                    // Every matching snapshot row triggers one update publish; no
                                    // match leads to the insert below.
                                    for (int L = 0; L < dataTable.Rows.Count; L++)
                                    {
                                        if (dataTable.Rows[L][1].ToString() == Fixparameters[i][j].DeviceName && dataTable.Rows[L][2].ToString() == Fixparameters[i][j].VectorName)
                                        {
                                            dataToProtocol.SQLname = SQLname;
                                            dataToProtocol.SQLTableName = SQLInverterParameter;
                                            dataToProtocol.DatatoMySQL = datatoMySQLforMM;
                                            dataToProtocol.Update = true;
                                            dataToProtocol.DeviceName = Fixparameters[i][j].DeviceName;
                                            dataToProtocol.InverterName = Fixparameters[i][j].VectorName;
                                            EventPublish.DataToProtocols(dataToProtocol);
                                            check = true;
                                        }
                                    }
                                    if (check == false)
                                    {
                                        dataToProtocol.SQLname = SQLname;
                                        dataToProtocol.SQLTableName = SQLInverterParameter;
                                        dataToProtocol.DatatoMySQL = datatoMySQLforMM;
                                        dataToProtocol.Update = false;
                                        EventPublish.DataToProtocols(dataToProtocol);
                                    }
                                    datatoMySQLforMM.Clear();
                                }
                                if (Fixparameters[i][j].VectorType == "DCM")
                                {

                                    MethodLibrary.ParameterStruct[] parameterStructsDC = new MethodLibrary.ParameterStruct[DCMfixparameters.Length/2];
                                    for (int i5 = 0; i5 < DCMfixparameters.Length/2; i5++)
                                    {
                                        parameterStructsDC[i5].ParameterDataType = DCMfixparameters[i5, 1];
                                        // Table row 5 is requested with ParameterIndex 1, and
                                        // every other row with 0.
                                        if (i5 == 5)
                                        {
                                            parameterStructsDC[i5].ParameterIndex = 1;
                                        }
                                        else
                                        {
                                            parameterStructsDC[i5].ParameterIndex = 0;
                                        }
                                        parameterStructsDC[i5].ParameterNo = DCMfixparameters[i5, 0];
                                        parameterStructsDC[i5].InverterNo = Fixparameters[i][j].parameters[0].InverterNo;
                                    }
                                    MethodLibrary.ReadWriteResult client_resultDC = MethodLibrary.ReadInverterParameterwithIndexbyS7(Fixparameters[i][j].Client, parameterStructsDC);
                                    // A DCM drive whose read reports failure gets nothing
                                    // published, and its row stays at the three header entries.
                                    if (client_resultDC.success == true)
                                    {
                                        // The table must supply at least 14 values, since
                                        // Readresult[13] is used. Slots 3 and 4 are values 0 and 1
                                        // multiplied by value 13; for example, 2.5 and 4 give
                                        // "10". Default ToString is used, so there are no fixed
                                        // decimals.
                                        datatoMySQLforMM.Add((Convert.ToSingle(client_resultDC.Readresult[0].ToString()) * Convert.ToSingle(client_resultDC.Readresult[13].ToString())).ToString());
                                        datatoMySQLforMM.Add((Convert.ToSingle(client_resultDC.Readresult[1].ToString()) * Convert.ToSingle(client_resultDC.Readresult[13].ToString())).ToString());
                                        // Unlike the other branches, the CU value 0 sits at slot 5
                                        // and the CU value 1 closes the row.
                                        datatoMySQLforMM.Add(client_result.Readresult[0].ToString());
                                        datatoMySQLforMM.Add(client_resultDC.Readresult[2].ToString());
                                        datatoMySQLforMM.Add(client_resultDC.Readresult[3].ToString());
                                        datatoMySQLforMM.Add("0");
                                        datatoMySQLforMM.Add("0");
                                        datatoMySQLforMM.Add("0");
                                        datatoMySQLforMM.Add(client_resultDC.Readresult[4].ToString());
                                        datatoMySQLforMM.Add(client_resultDC.Readresult[5].ToString());
                                        datatoMySQLforMM.Add(client_resultDC.Readresult[6].ToString());
                                        datatoMySQLforMM.Add("0");
                                        datatoMySQLforMM.Add(client_resultDC.Readresult[7].ToString());
                                        datatoMySQLforMM.Add(client_resultDC.Readresult[8].ToString());
                                        datatoMySQLforMM.Add("0");
                                        datatoMySQLforMM.Add("0");
                                        // Values 9 and 10 are multiplied by value 12, which is
                                        // also written unscaled two slots later. Value 13 appears
                                        // again near the end, and the finished row has 27 entries.
                                        datatoMySQLforMM.Add((Convert.ToSingle(client_resultDC.Readresult[9].ToString()) * Convert.ToSingle(client_resultDC.Readresult[12].ToString())).ToString());
                                        datatoMySQLforMM.Add((Convert.ToSingle(client_resultDC.Readresult[10].ToString()) * Convert.ToSingle(client_resultDC.Readresult[12].ToString())).ToString());
                                        datatoMySQLforMM.Add(client_resultDC.Readresult[11].ToString());
                                        datatoMySQLforMM.Add(client_resultDC.Readresult[12].ToString());
                                        datatoMySQLforMM.Add("0");
                                        datatoMySQLforMM.Add("0");
                                        datatoMySQLforMM.Add(client_resultDC.Readresult[13].ToString());
                                        datatoMySQLforMM.Add(client_result.Readresult[1].ToString());
                                        bool check = false;
                                        // Each matching snapshot row publishes its own update, as
                                        // in the other non-MM branches.
                                        for (int L = 0; L < dataTable.Rows.Count; L++)
                                        {
                                            if (dataTable.Rows[L][1].ToString() == Fixparameters[i][j].DeviceName && dataTable.Rows[L][2].ToString() == Fixparameters[i][j].VectorName)
                                            {
                                                dataToProtocol.SQLname = SQLname;
                                                dataToProtocol.SQLTableName = SQLInverterParameter;
                                                dataToProtocol.DatatoMySQL = datatoMySQLforMM;
                                                dataToProtocol.Update = true;
                                                dataToProtocol.DeviceName = Fixparameters[i][j].DeviceName;
                                                dataToProtocol.InverterName = Fixparameters[i][j].VectorName;
                                                EventPublish.DataToProtocols(dataToProtocol);
                                                check = true;
                                            }
                                        }
                                        if (check == false)
                                        {
                                            dataToProtocol.SQLname = SQLname;
                                            dataToProtocol.SQLTableName = SQLInverterParameter;
                                            dataToProtocol.DatatoMySQL = datatoMySQLforMM;
                                            dataToProtocol.Update = false;
                                            EventPublish.DataToProtocols(dataToProtocol);
                                        }
                                        // Runs only on the success path; a failed DCM read leaves
                                        // this drive's list uncleared, but the next drive builds a
                                        // new one.
                                        datatoMySQLforMM.Clear();
                                    }

                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Logs the exception text, then the method name, then the items of the last
                    // assigned DatatoMySQL joined by commas. If nothing was ever published in this
                    // call, that part is empty.
                    logger.WriteLog(ex.ToString() + "FixParameters" + (dataToProtocol.DatatoMySQL == null ? "" : string.Join(",", (string[])dataToProtocol.DatatoMySQL.ToArray(typeof(string)))));
                }
            }
            /// <summary>
            /// Runs AnalyzingMyDrive_V3.0.exe from the bin subfolder of the application's base
            /// directory, with that folder as the working directory. It blocks the calling thread
            /// until the process exits.
            /// </summary>
            public static void startEXE()

            {


                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = "AnalyzingMyDrive_V3.0.exe";
                // "bin" is appended directly to ApplicationBase, so the folder path relies on that
                // base ending in a directory separator.
                string path = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "bin";
                startInfo.WorkingDirectory = path;
                // This full path replaces the bare file name assigned above, and it is the name
                // Process.Start uses.
                startInfo.FileName = System.IO.Path.Combine(path, "AnalyzingMyDrive_V3.0.exe");
                try
                {
                    // WaitForExit holds the caller until the external program finishes. A missing
                    // executable surfaces from Process.Start as a Win32Exception.
                    Process.Start(startInfo).WaitForExit();
                }
                catch (System.ComponentModel.Win32Exception e)
                {
                    // Only Win32Exception is caught here; the log entry is a fixed message
                    // followed by the exception text. Any other exception propagates to the
                    // caller.
                    string msg = string.Format("系统找不到指定的文件。\r\n{0}", e.ToString());
                    logger.WriteLog(msg);
                }

            }



        }

    }
}
