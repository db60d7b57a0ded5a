/*
 * Reads the drive configuration table, connects an S7 client to each configured address and probes
 * each device to build, per address, the list of drive units with the parameters each one reads.
 * For each slot the probe reads a type code, which picks the unit's type label and parameter
 * table, and a drive number, which becomes the unit's InverterNo. Addresses that fail to connect
 * are dropped, and the configuration rows and per-address unit counts are shrunk to match, so
 * index t means the same device in parameter, numberofsinamic and dt. The surviving rows then get
 * trace targets, serial strings, operating time and the P505/P2000 readings before they are
 * returned. Each stage catches and logs its own exceptions, so a failure in one stage leaves the
 * later stages working on whatever was built so far.
 */
using Sharp7;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static InverterEdgeV32netcore.MethodLibrary;

namespace InverterEdgeV32netcore
{
    public partial class InverterEdgeV32
    {
		public partial class Program
		{
			#region [初始化init]

			/// <summary>
			/// Builds one row of drive units per configured address: parameter[i] holds the units
			/// on address i, and each unit carries its client, names, type and the list of values
			/// to read. Returns an empty outer array when no address is configured, and null rows
			/// when none of the configured addresses answers.
			/// </summary>
			public static ThreadParameterStruct[][] Intialization()
			{
				int aa = 0;
				// Loads the configuration rows. As the code reads them, column 0 is the device
				// name, 1 the product, 2 the address, 3 and up the unit names, 12 to 14 the trace
				// choices, 16 the trace switch and 17 the data-collection switch.
				DataTable dt1 = MySQL.ReadDataFromSQL(SQLname, SQLInverterConfigKey);
				// Clone copies only the schema, so dt starts empty and receives just the rows
				// whose address column has no colon; every later row index refers to dt, not dt1.
				DataTable dt = dt1.Clone();

				for (int i = 0; i < dt1.Rows.Count; i++)
				{
					if (!dt1.Rows[i][2].ToString().Contains(":"))
					{
						dt.ImportRow(dt1.Rows[i]);
					}
				}

				//线程数设置，变流器数量

				CUnumber = dt.Rows.Count;
				// The count is capped at MaxCUnumber; dt may then hold more rows than CUnumber,
				// and only the first CUnumber rows are processed.
				if (CUnumber > MaxCUnumber)
				{
					CUnumber = MaxCUnumber;
				}
				//变流器具体参数，包含变流器类型、轴名称等基础信息
				ThreadParameterStruct[][] parameter = new ThreadParameterStruct[CUnumber][];

				// Counts the motor-module slots found on the current device so that each one takes
				// the next name column (4 + r1); it is reset to 0 after each device.
				int r1 = 0;//V90 num
				// k is the number of slots probed per device: each probe reads indices 0 to k-1 of
				// a parameter, and rows that use slots are sized to k.
				int k = 14;
				//V90在线检测
				ParameterStruct[][] V90condition = new ParameterStruct[(P107.Length) / 2][];

				ReadWriteResult[] V90rr = new ReadWriteResult[k];

				SQLData[] insert = new SQLData[CUnumber];
				// One S7 client per configured address, indexed like dt.
				S7Struct[] Client = new S7Struct[CUnumber];
				// Scratch holder for per-slot parameter lists, indexed by slot number or 0. Every
				// use assigns a new array, so units of earlier devices keep their own lists even
				// though MPList is reused across devices.
				ParameterStruct[][] MPList = new ParameterStruct[100][];
				// This is the result array. It is replaced by an array sized to the online count
				// once offline addresses are removed; if that stage is never reached, it is
				// returned with null rows.
				ThreadParameterStruct[][] parameterF = new ThreadParameterStruct[CUnumber][];
				// Fixed copy of the starting count that bounds the connection loop, because
				// CUnumber itself is decremented for each address that fails to connect.
				int numberafteronlinecheck = CUnumber;//online 检查后对象数量
				// Collects the dt indices of addresses that fail to connect; the list is later
				// attached to the first surviving row.
				ArrayList offlineNO = new ArrayList();

				//如果没有变流器对象，直接进入下一次模块

				if (CUnumber != 0)
				{
					// Per-address count of recognised units found by the slot probe; it decides
					// how many generic-path entries are copied into parameterF.
					int[] numberofsinamic = new int[CUnumber];

					//dataon 是否使能数据采集

					if (dt.Rows[0][17].ToString() == "false")
					{

						// Only column 17 of row 0 decides collection for every address. When it
						// reads "false", nothing below runs and every row of the returned array
						// stays null.
						dataon = false; logger.WriteLog("配置页面中，系统状态设置中未激活数据采集");
					}
					else
					{
						dataon = true;

					// Connection and classification share one try block. An exception for any
					// address ends the loop for all later addresses and also skips the offline
					// filter and the copy into parameterF.
					try
					{
						//client初始化

						for (int i = 0; i < numberafteronlinecheck; i++)
						{
							// The product text selects the branch: exactly G120 or g120, anything
							// containing V90 or v90, anything containing DCM, and every other
							// value goes to the generic slot probe.
							string products = dt.Rows[i][1].ToString();

							// Counts the probed slots whose code matches no handled type, so the
							// unit count can subtract them; it restarts at 0 for each address.
							int UnrecognisedNumber = 0;

							insert[i] = new SQLData();
							// Each address gets its own S7Client. Every unit built for that
							// address copies the same Client struct, so all of them share this
							// client and its S7MultiVar.
							Client[i].client = new S7Client();
							insert[i].SheetName = SQLRealDataSheetName;

							//连接（地址，机架号，槽号）

							Inverter.VectorInfo[i, 2] = dt.Rows[i][2].ToString().Trim();
							logger.WriteLog("设备IP地址 ： " + dt.Rows[i][2].ToString());

							//增加判断是否有ip

							if (!dt.Rows[i][2].ToString().Contains(":"))
							{
								Client[i].client.ConnectTo(Inverter.VectorInfo[i, 2], 0, 0);
								// s7multivar is set whatever the connection result. An address
								// that fails to connect never has Client[i] copied into its row,
								// so its row entry keeps a null client and a null s7multivar, and
								// the offline checks below rely on that.
								Client[i].s7multivar = new S7MultiVar(Client[i].client);

								logger.WriteLog("连接状态=" + Client[i].client.Connected.ToString());//连接状态

								ArrayList viable = new ArrayList();
								if (Client[i].client.Connected)
								{
									switch (products)
									{
										case "G120":
                                        case "g120":
											// A G120 address yields a single unit holding both a
											// drive list and a control-unit list. Each list is
											// built from a three-column table of parameter number,
											// data type and index, so its length is Length / 3.
											parameter[i] = new ThreadParameterStruct[1];
											parameter[i][0].Client = Client[i];
											parameter[i][0].insertdata = insert[i];
											parameter[i][0].VectorName = dt.Rows[i][5].ToString().Trim();
											parameter[i][0].VectorType = "G120";
											parameter[i][0].DeviceName = dt.Rows[i][0].ToString().Trim();
											parameter[i][0].HostIP = Inverter.VectorInfo[i,2].ToString();
											MPList[0] = new ParameterStruct[(G120Paramters.Length) / 3];
											ParameterStruct[] cuList = new ParameterStruct[(CUParamters.Length) / 3];
											for (int m1 = 0; m1 < (G120Paramters.Length) / 3; m1++)
											{
												MPList[0][m1].InverterNo = 1;
												MPList[0][m1].ParameterDataType = G120Paramters[m1, 1];
												MPList[0][m1].ParameterNo = G120Paramters[m1, 0];
												MPList[0][m1].ParameterIndex = Convert.ToInt32(G120Paramters[m1, 2]);
											}
											for (int m = 0; m < (CUParamters.Length) / 3; m++)
											{
												cuList[m].InverterNo = 1;
												cuList[m].ParameterNo = CUParamters[m, 0];
												cuList[m].ParameterDataType = CUParamters[m, 1];
												cuList[m].ParameterIndex = Convert.ToInt32(CUParamters[m, 2]);
											}
											parameter[i][0].CUparameters = cuList;
											parameter[i][0].parameters = MPList[0];
											parameter[0][0].NoAxis = true;
											break;
										default:
											// Contains is case-sensitive, so only the V90 and v90
											// spellings reach this branch; other spellings fall
											// through to the DCM test and then the generic probe.
											if (products.Contains("V90")|| products.Contains("v90"))
											{
												// Builds one request per P107 row, each asking for
												// indices 0 to k-1 with drive number 1.
												for (int j = 0; j < (P107.Length) / 2; j++)
												{
													V90condition[j] = new ParameterStruct[k];
													for (int m = 0; m < k; m++)
													{
														V90condition[j][m].InverterNo = 1;
														V90condition[j][m].ParameterNo = P107[j, 0];
														V90condition[j][m].ParameterDataType = P107[j, 1];
														V90condition[j][m].ParameterIndex = m;
													}
												}
												// Only the first two requests are read. V90rr[0]
												// returns a type code per slot, and V90rr[1] returns
												// the drive number for the same slot, which becomes
												// that unit's InverterNo.
												for (int n = 0; n < 2; n++)
												{
													V90rr[n] = new ReadWriteResult();
													V90rr[n] = MethodLibrary.ReadInverterParameterwithIndexbyS7(Client[i], V90condition[n]);
												}

												//增加p964的查询
												ParameterStruct[] r964 = new ParameterStruct[7];
												
												for (int i1 = 0; i1 < 7; i1++)
												{
													r964[i1].ParameterNo = "964";
													r964[i1].ParameterDataType = "u16";
													r964[i1].ParameterIndex = i1;
													r964[i1].InverterNo = 1;
												}
												
												// Only Readresult[1] of this seven-index read is
												// used, to split unit types that share a slot code.
												ReadWriteResult r9642 = MethodLibrary.ReadInverterParameterwithIndexbyS7(Client[i], r964);

												//1002数据的读取
												for (int j = 0; j < k; j++)
												{
													// Slot code "600" makes a V90CU unit named from
													// column 3. It uses the control-unit table for both
													// parameters and CUparameters, with the slot's drive
													// number.
													if (V90rr[0].Readresult[j] == "600")
													{
														MPList[j] = new ParameterStruct[(CUParamters.Length) / 3];
														for (int m = 0; m < (CUParamters.Length) / 3; m++)
														{
															MPList[j][m].InverterNo = Convert.ToInt32(V90rr[1].Readresult[j]);
															MPList[j][m].ParameterNo = CUParamters[m, 0];
															MPList[j][m].ParameterDataType = CUParamters[m, 1];
															MPList[j][m].ParameterIndex = Convert.ToInt32(CUParamters[m, 2]);
														}
														parameter[i] = new ThreadParameterStruct[k];
														parameter[i][j].OfflineNO = new ArrayList();
														parameter[i][j].invaidNO = new ArrayList();

														parameter[i][j].Client = Client[i];
														parameter[i][j].insertdata = insert[i];
														parameter[i][j].parameters = MPList[j];
														parameter[i][j].CUparameters = MPList[j];

														aa = aa + 1;
														parameter[i][j].VectorName = dt.Rows[i][3].ToString().Trim();
														parameter[i][j].VectorType = "V90CU";


														// viable records the slot indices of recognised
														// units in probe order; parameterF later picks units
														// by these indices.
														viable.Add(j);
													}
													// Code "11" makes a motor-module unit from the next
													// name column, so the first module found is named
													// from column 5 and the second from column 6. Its
													// type is V90MM only when index 1 of the 964 read is
													// "5403".
													if (V90rr[0].Readresult[j] == "11")
													{
														MPList[j] = new ParameterStruct[(S120MMParamters.Length) / 3];


														for (int m = 0; m < (S120MMParamters.Length) / 3; m++)
														{
															MPList[j][m].InverterNo = Convert.ToInt32(V90rr[1].Readresult[j]);
															MPList[j][m].ParameterNo = S120MMParamters[m, 0];
															MPList[j][m].ParameterDataType = S120MMParamters[m, 1];
															MPList[j][m].ParameterIndex = Convert.ToInt32(S120MMParamters[m, 2]);
														}
														parameter[i][j].Client = Client[i];
														parameter[i][j].insertdata = insert[i];
														parameter[i][j].parameters = MPList[j];
														aa = aa + 1;
														r1 = r1 + 1;
														parameter[i][j].VectorName = dt.Rows[i][4 + r1].ToString().Trim();
														if (r9642.Readresult[1] == "5403")
														{
															parameter[i][j].VectorType = "V90MM";
														}
														else
														{
															parameter[i][j].VectorType = "V90Unknow";
														}

														viable.Add(j);
													}
													// Any code outside this list counts as unrecognised.
													// This list differs from the generic one, so here a
													// slot code of "1", "40" or "15" also counts as
													// unrecognised.
													if (V90rr[0].Readresult[j] != "600" && V90rr[0].Readresult[j] != "2" && V90rr[0].Readresult[j] != "10" && V90rr[0].Readresult[j] != "20" && V90rr[0].Readresult[j] != "30" && V90rr[0].Readresult[j] != "12" && V90rr[0].Readresult[j] != "11" && V90rr[0].Readresult[j] != "0" && V90rr[0].Readresult[j] != "13" && V90rr[0].Readresult[j] !="41" && V90rr[0].Readresult[j] != "102" && V90rr[0].Readresult[j] != "16"  && V90rr[0].Readresult[j] != "14" && V90rr[0].Readresult[j] != "18")

													{
														UnrecognisedNumber = UnrecognisedNumber + 1;
													}

													// Code "0" ends the probe: the unit count becomes
													// the slot index minus the unrecognised slots, and
													// the remaining slots are left unset.
													if (V90rr[0].Readresult[j] == "0")
													{
														numberofsinamic[i] =j- UnrecognisedNumber;

														break;
													}
													// Runs for every slot before the terminating "0",
													// including unrecognised ones, so those entries
													// carry an address and device name but no parameter
													// list.
													parameter[i][j].HostIP = Inverter.VectorInfo[i, 2].ToString();
													parameter[i][j].DeviceName = dt.Rows[i][0].ToString().Trim();
													
												}

												// The recognised slot list is stored on entry 0,
												// replacing the empty list created for the CU slot.
												parameter[i][0].invaidNO = viable;

												// Resets the module counter so the next device
												// starts naming from column 5 again.
												r1 = 0;
											}
											else
											{
												if (products.Contains("DCM"))
												{
													// A DCM address yields exactly two units on the same
													// client. Entry 0 reads the control-unit table as
													// drive 1, and entry 1 reads the DCM table as drive
													// 2 and is named from column 5.
													parameter[i] = new ThreadParameterStruct[2];
													parameter[i][0].VectorType = "DCMCU";
													parameter[i][1].VectorType = "DCM";
													parameter[i][0].VectorName = "DCM-CU";
													parameter[i][0].DeviceName = dt.Rows[i][0].ToString().Trim();
													parameter[i][1].DeviceName = dt.Rows[i][0].ToString().Trim();
													parameter[i][1].VectorName = dt.Rows[i][5].ToString().Trim();
													parameter[i][0].HostIP = dt.Rows[i][2].ToString().Trim();
													parameter[i][1].HostIP = dt.Rows[i][2].ToString().Trim();
													parameter[i][0].Client = Client[i];
													parameter[i][1].Client = Client[i];
													ParameterStruct[] cuListDCM = new ParameterStruct[(CUParamters.Length) / 3];
													for (int m = 0; m < (CUParamters.Length) / 3; m++)
													{
														cuListDCM[m].InverterNo = 1;
														cuListDCM[m].ParameterNo = CUParamters[m, 0];
														cuListDCM[m].ParameterDataType = CUParamters[m, 1];
														cuListDCM[m].ParameterIndex = Convert.ToInt32(CUParamters[m, 2]);
													}
													parameter[i][0].CUparameters = cuListDCM;
													parameter[i][0].parameters = cuListDCM;
													MPList[0] = new ParameterStruct[(DCMParameters.Length) / 3];
													for (int m1 = 0; m1 < (DCMParameters.Length) / 3; m1++)
													{
														//模块2与第一个模块的区别，排除150对象
														MPList[0][m1].InverterNo = 2;
														MPList[0][m1].ParameterNo = DCMParameters[m1, 0];
														MPList[0][m1].ParameterDataType = DCMParameters[m1, 1];
														MPList[0][m1].ParameterIndex = Convert.ToInt32(DCMParameters[m1, 2]);
													}
													parameter[i][1].parameters = MPList[0];
												}
												else
												{
													//非V90模块
													//对象类型的检测
													//1002有、无数值才算有效的变流器，统计最大数量
													for (int j = 0; j < (P107.Length) / 2; j++)
													{
														V90condition[j] = new ParameterStruct[k];
														for (int m = 0; m < k; m++)
														{
															V90condition[j][m].InverterNo = 1;
															V90condition[j][m].ParameterNo = P107[j, 0];
															V90condition[j][m].ParameterDataType = P107[j, 1];
															V90condition[j][m].ParameterIndex = m;
														}
													}
													for (int n = 0; n < 2; n++)
													{
														V90rr[n] = new ReadWriteResult();
														V90rr[n] = MethodLibrary.ReadInverterParameterwithIndexbyS7(Client[i], V90condition[n]);
													}

													//增加p964的查询
													ParameterStruct[] r964 = new ParameterStruct[7];

													for (int i1 = 0; i1 < 7; i1++)
													{
														r964[i1].ParameterNo = "964";
														r964[i1].ParameterDataType = "u16";
														r964[i1].ParameterIndex = i1;
														r964[i1].InverterNo = 1;
													}

													ReadWriteResult r9642 = MethodLibrary.ReadInverterParameterwithIndexbyS7(Client[i], r964);

													//1002数据的读取
													for (int j = 0; j < k; j++)
													{
														
														//判断1002条件（1为CU）
														if (V90rr[0].Readresult[j] == "1")
														{
															// Code "1" makes an S120CU unit named from column 3,
															// with the control-unit table for both lists.
															MPList[j] = new ParameterStruct[(CUParamters.Length) / 3];
															for (int m = 0; m < (CUParamters.Length) / 3; m++)
															{
																MPList[j][m].InverterNo = Convert.ToInt32(V90rr[1].Readresult[j]);
																MPList[j][m].ParameterNo = CUParamters[m, 0];
																MPList[j][m].ParameterDataType = CUParamters[m, 1];
																MPList[j][m].ParameterIndex = Convert.ToInt32(CUParamters[m, 2]);
															}
															parameter[i] = new ThreadParameterStruct[k];
															parameter[i][j].OfflineNO = new ArrayList();
															parameter[i][j].invaidNO = new ArrayList();

															parameter[i][j].Client = Client[i];
															parameter[i][j].insertdata = insert[i];
															parameter[i][j].parameters = MPList[j];
															parameter[i][j].CUparameters = MPList[j];

															aa = aa + 1;
															parameter[i][j].VectorName = dt.Rows[i][3].ToString().Trim();
															parameter[i][j].VectorType = "S120CU";


															viable.Add(j);
														}
														if (V90rr[0].Readresult[j] == "102")
														{
															// Code "102" builds the same control-unit entry,
															// labelled SL150CU.
															MPList[j] = new ParameterStruct[(CUParamters.Length) / 3];
															for (int m = 0; m < (CUParamters.Length) / 3; m++)
															{
																MPList[j][m].InverterNo = Convert.ToInt32(V90rr[1].Readresult[j]);
																MPList[j][m].ParameterNo = CUParamters[m, 0];
																MPList[j][m].ParameterDataType = CUParamters[m, 1];
																MPList[j][m].ParameterIndex = Convert.ToInt32(CUParamters[m, 2]);
															}

															parameter[i] = new ThreadParameterStruct[k];
															parameter[i][j].invaidNO = new ArrayList();
															parameter[i][j].OfflineNO = new ArrayList();
															parameter[i][j].Client = Client[i];
															parameter[i][j].insertdata = insert[i];
															parameter[i][j].parameters = MPList[j];
															parameter[i][j].CUparameters = MPList[j];
															aa = aa + 1;
															parameter[i][j].VectorName = dt.Rows[i][3].ToString().Trim();
															parameter[i][j].VectorType = "SL150CU";

															viable.Add(j);
														}
														if (V90rr[0].Readresult[j] == "2")
														{
															// Code "2" is labelled G150CU when index 1 of the
															// 964 read is "5200" or "5201", and G130CU
															// otherwise.
															MPList[j] = new ParameterStruct[(CUParamters.Length) / 3];

															for (int m = 0; m < (CUParamters.Length) / 3; m++)
															{
																MPList[j][m].InverterNo = Convert.ToInt32(V90rr[1].Readresult[j]);
																MPList[j][m].ParameterNo = CUParamters[m, 0];
																MPList[j][m].ParameterDataType = CUParamters[m, 1];
																MPList[j][m].ParameterIndex = Convert.ToInt32(CUParamters[m, 2]);
															}
															parameter[i] = new ThreadParameterStruct[k];
															parameter[i][j].OfflineNO = new ArrayList();
															parameter[i][j].invaidNO = new ArrayList();
															parameter[i][j].Client = Client[i];
															parameter[i][j].insertdata = insert[i];
															parameter[i][j].parameters = MPList[j];
															parameter[i][j].CUparameters = MPList[j];
															aa = aa + 1;
															parameter[i][j].VectorName = dt.Rows[i][3].ToString().Trim();
															if (r9642.Readresult[1] == "5200" || r9642.Readresult[1] == "5201")
															{
																parameter[i][j].VectorType = "G150CU";
															}
															else
															{
																parameter[i][j].VectorType = "G130CU";
															}



															viable.Add(j);
														}
														if (V90rr[0].Readresult[j] == "40")
														{
															// Codes "40" and "10" both read ALMParamters; "40"
															// is labelled ALM_MV and takes the whole of column 4
															// as its name.
															MPList[j] = new ParameterStruct[(ALMParamters.Length) / 3];


															for (int m = 0; m < (ALMParamters.Length) / 3; m++)
															{
																MPList[j][m].InverterNo = Convert.ToInt32(V90rr[1].Readresult[j]);
																MPList[j][m].ParameterNo = ALMParamters[m, 0];
																MPList[j][m].ParameterDataType = ALMParamters[m, 1];
																MPList[j][m].ParameterIndex = Convert.ToInt32(ALMParamters[m, 2]);
															}
															parameter[i][j].Client = Client[i];
															parameter[i][j].insertdata = insert[i];
															parameter[i][j].parameters = MPList[j];
															aa = aa + 1;
															parameter[i][j].VectorName = dt.Rows[i][4].ToString().Trim();
															parameter[i][j].VectorType = "ALM_MV";



															viable.Add(j);
														}
														if (V90rr[0].Readresult[j] == "10")
														{
															MPList[j] = new ParameterStruct[(ALMParamters.Length) / 3];


															for (int m = 0; m < (ALMParamters.Length) / 3; m++)
															{
																MPList[j][m].InverterNo = Convert.ToInt32(V90rr[1].Readresult[j]);
																MPList[j][m].ParameterNo = ALMParamters[m, 0];
																MPList[j][m].ParameterDataType = ALMParamters[m, 1];
																MPList[j][m].ParameterIndex = Convert.ToInt32(ALMParamters[m, 2]);
															}
															parameter[i][j].Client = Client[i];
															parameter[i][j].insertdata = insert[i];
															parameter[i][j].parameters = MPList[j];
															aa = aa + 1;
															// Column 4 may hold two names separated by a colon.
															// The ALM entry takes the part before the colon and
															// the SLM entry the part after it, so "A:B" names
															// them A and B.
															if (dt.Rows[i][4].ToString().Trim().Contains(":"))
															{
																string[] devicenames = dt.Rows[i][4].ToString().Trim().Split(':');
																parameter[i][j].VectorName = devicenames[0];
															}
															else
															{
																parameter[i][j].VectorName = dt.Rows[i][4].ToString().Trim();
															}
															parameter[i][j].VectorType = "ALM";



															viable.Add(j);
														}
														if (V90rr[0].Readresult[j] == "20")
														{
															// Code "20" makes an SLM unit from the SLMParamters
															// table.
															MPList[j] = new ParameterStruct[(SLMParamters.Length) / 3];


															for (int m = 0; m < (SLMParamters.Length) / 3; m++)
															{
																MPList[j][m].InverterNo = Convert.ToInt32(V90rr[1].Readresult[j]);
																MPList[j][m].ParameterNo = SLMParamters[m, 0];
																MPList[j][m].ParameterDataType = SLMParamters[m, 1];
																MPList[j][m].ParameterIndex = Convert.ToInt32(SLMParamters[m, 2]);
															}
															parameter[i][j].Client = Client[i];
															parameter[i][j].insertdata = insert[i];
															parameter[i][j].parameters = MPList[j];
															aa = aa + 1;
															//DCC-LM:x

															if (dt.Rows[i][4].ToString().Trim().Contains(":"))
															{
																string[] devicenames = dt.Rows[i][4].ToString().Trim().Split(':');
																parameter[i][j].VectorName = devicenames[1];
															}
															else
															{
																parameter[i][j].VectorName = dt.Rows[i][4].ToString().Trim();
															}

															parameter[i][j].VectorType = "SLM";



															viable.Add(j);
														}
														if (V90rr[0].Readresult[j] == "30")
														{
															// Codes "30" and "41" both read BLMParamters with
															// the name from column 4, labelled BLM and BLM_MV
															// respectively.
															MPList[j] = new ParameterStruct[(BLMParamters.Length) / 3];


															for (int m = 0; m < (BLMParamters.Length) / 3; m++)
															{
																MPList[j][m].InverterNo = Convert.ToInt32(V90rr[1].Readresult[j]);
																MPList[j][m].ParameterNo = BLMParamters[m, 0];
																MPList[j][m].ParameterDataType = BLMParamters[m, 1];
																MPList[j][m].ParameterIndex = Convert.ToInt32(BLMParamters[m, 2]);
															}
															parameter[i][j].Client = Client[i];
															parameter[i][j].insertdata = insert[i];
															parameter[i][j].parameters = MPList[j];
															aa = aa + 1;
															//20240808船舶
															parameter[i][j].VectorName = dt.Rows[i][4].ToString().Trim();
															parameter[i][j].VectorType = "BLM";



															viable.Add(j);
														}
														if (V90rr[0].Readresult[j] == "41")
														{
															MPList[j] = new ParameterStruct[(BLMParamters.Length) / 3];


															for (int m = 0; m < (BLMParamters.Length) / 3; m++)
															{
																MPList[j][m].InverterNo = Convert.ToInt32(V90rr[1].Readresult[j]);
																MPList[j][m].ParameterNo = BLMParamters[m, 0];
																MPList[j][m].ParameterDataType = BLMParamters[m, 1];
																MPList[j][m].ParameterIndex = Convert.ToInt32(BLMParamters[m, 2]);
															}
															parameter[i][j].Client = Client[i];
															parameter[i][j].insertdata = insert[i];
															parameter[i][j].parameters = MPList[j];
															aa = aa + 1;
															//20240808船舶
															parameter[i][j].VectorName = dt.Rows[i][4].ToString().Trim();
															parameter[i][j].VectorType = "BLM_MV";



															viable.Add(j);
														}
														if (V90rr[0].Readresult[j] == "12" || V90rr[0].Readresult[j] == "11" || V90rr[0].Readresult[j] == "13" || V90rr[0].Readresult[j] == "15")
														{
															// Codes "11", "12", "13" and "15" make a
															// motor-module unit from S120MMParamters, named from
															// the next name column through r1.
															MPList[j] = new ParameterStruct[(S120MMParamters.Length) / 3];


															for (int m = 0; m < (S120MMParamters.Length) / 3; m++)
															{
																MPList[j][m].InverterNo = Convert.ToInt32(V90rr[1].Readresult[j]);
																MPList[j][m].ParameterNo = S120MMParamters[m, 0];
																MPList[j][m].ParameterDataType = S120MMParamters[m, 1];
																MPList[j][m].ParameterIndex = Convert.ToInt32(S120MMParamters[m, 2]);
															}
															parameter[i][j].Client = Client[i];
															parameter[i][j].insertdata = insert[i];
															parameter[i][j].parameters = MPList[j];
															aa = aa + 1;
															r1 = r1 + 1;
															parameter[i][j].VectorName = dt.Rows[i][4 + r1].ToString().Trim();

															// The type label comes from index 1 of the 964 read;
															// any value not listed gives the label 未知.
															switch (r9642.Readresult[1])
															{
																case "5200"://G150
                                                                case "5201":
                                                                    parameter[i][j].VectorType = "G150MM";
																	break;
																case "5210"://G130
                                                                case "5211":
                                                                    parameter[i][j].VectorType = "G130MM";
																	break;
																case "5000"://350
                                                                case "5001":
                                                                    parameter[i][j].VectorType = "S120MM";
																	break;
																case "5010"://330
                                                                case "5011":
                                                                    parameter[i][j].VectorType = "S120MM";
																	break;
																case "5250"://S150                       
                                                                case "5251":
                                                                    parameter[i][j].VectorType = "S150MM";
																	break;

																default:
																	parameter[i][j].VectorType = "未知";
																	break;

															}
															// Code "15" replaces whatever label the switch chose
															// with SM150MM.
															if(V90rr[0].Readresult[j] == "15")
															{
																parameter[i][j].VectorType = "SM150MM";

															}
															viable.Add(j);
														}
                                                        if (V90rr[0].Readresult[j] == "14" || V90rr[0].Readresult[j] == "18")//GL150+GH150
                                                        {
                                                            // Codes "14" and "18" read GH150MMParamters; the
                                                            // switch below labels them GL150MM or GH150MM.
                                                            MPList[j] = new ParameterStruct[(GH150MMParamters.Length) / 3];


                                                            for (int m = 0; m < (GH150MMParamters.Length) / 3; m++)
                                                            {
                                                                MPList[j][m].InverterNo = Convert.ToInt32(V90rr[1].Readresult[j]);
                                                                MPList[j][m].ParameterNo = GH150MMParamters[m, 0];
                                                                MPList[j][m].ParameterDataType = GH150MMParamters[m, 1];
                                                                MPList[j][m].ParameterIndex = Convert.ToInt32(GH150MMParamters[m, 2]);
                                                            }
                                                            parameter[i][j].Client = Client[i];
                                                            parameter[i][j].insertdata = insert[i];
                                                            parameter[i][j].parameters = MPList[j];
                                                            aa = aa + 1;
                                                            r1 = r1 + 1;
                                                            parameter[i][j].VectorName = dt.Rows[i][4 + r1].ToString().Trim();

                                                            switch (V90rr[0].Readresult[j] )
                                                            {                                                               
                                                                case "13":
                                                                    parameter[i][j].VectorType = "GM150MM";
                                                                    break;
                                                                case "14":
                                                                    parameter[i][j].VectorType = "GL150MM";
                                                                    break;
                                                                case "18":
                                                                    parameter[i][j].VectorType = "GH150MM";
                                                                    break;
                                                                    
                                                                default:
                                                                    parameter[i][j].VectorType = "未知";
                                                                    break;
                                                            }

                                                            viable.Add(j);
                                                        }

                                                        if (V90rr[0].Readresult[j] == "16")//SL150
                                                        {
                                                            // Code "16" reads SL150MMParamters and is labelled
                                                            // SL150MM.
                                                            MPList[j] = new ParameterStruct[(SL150MMParamters.Length) / 3];


                                                            for (int m = 0; m < (SL150MMParamters.Length) / 3; m++)
                                                            {
                                                                MPList[j][m].InverterNo = Convert.ToInt32(V90rr[1].Readresult[j]);
                                                                MPList[j][m].ParameterNo = SL150MMParamters[m, 0];
                                                                MPList[j][m].ParameterDataType = SL150MMParamters[m, 1];
                                                                MPList[j][m].ParameterIndex = Convert.ToInt32(SL150MMParamters[m, 2]);
                                                            }
                                                            parameter[i][j].Client = Client[i];
                                                            parameter[i][j].insertdata = insert[i];
                                                            parameter[i][j].parameters = MPList[j];
                                                            aa = aa + 1;
                                                            r1 = r1 + 1;
                                                            parameter[i][j].VectorName = dt.Rows[i][4 + r1].ToString().Trim();

                                                            parameter[i][j].VectorType = "SL150MM";

                                                            viable.Add(j);
                                                        }


                                                        // This list holds every code handled above. Each
                                                        // slot that is neither unrecognised nor "0"
                                                        // therefore adds one index to viable, and the unit
                                                        // count computed below equals viable.Count.
                                                        if (V90rr[0].Readresult[j] != "1" && V90rr[0].Readresult[j] != "2" && V90rr[0].Readresult[j] != "10" && V90rr[0].Readresult[j] != "20" && V90rr[0].Readresult[j] != "30" && V90rr[0].Readresult[j] != "12" && V90rr[0].Readresult[j] != "11" && V90rr[0].Readresult[j] != "0" && V90rr[0].Readresult[j] != "13" && V90rr[0].Readresult[j] != "41" && V90rr[0].Readresult[j] != "102" && V90rr[0].Readresult[j] != "16" && V90rr[0].Readresult[j] != "14" && V90rr[0].Readresult[j] != "18" && V90rr[0].Readresult[j] != "40" && V90rr[0].Readresult[j] != "15")

														{
															UnrecognisedNumber = UnrecognisedNumber + 1;
														}
															if (V90rr[0].Readresult[j] == "0")
														{
															// Example: codes 1, 11, 99, 0 give viable [0, 1],
															// one unrecognised slot, and at j = 3 a count of 3 -
															// 1 = 2.
															numberofsinamic[i] = j - UnrecognisedNumber;
															break;
														}
														parameter[i][j].HostIP = Inverter.VectorInfo[i, 2].ToString();
														parameter[i][j].DeviceName = dt.Rows[i][0].ToString().Trim();
														// When no "0" is met, the last slot sets the count
														// to k minus the unrecognised slots, for example 14
														// when every slot is recognised.
														if (j == k - 1)
														{
															numberofsinamic[i] = k - UnrecognisedNumber;
														}
													}
													parameter[i][0].invaidNO = viable;
													r1 = 0;


												}
											}

											break;
									}
								}

								else
								{
									// A failed connection leaves one default entry with a null
									// client, records the address index and lowers CUnumber.
									// CUnumber therefore ends as the number of connected
									// addresses.
									parameter[i] = new ThreadParameterStruct[1];
									//冗余方案：加报文是否连通标志
									parameter[i][0] = new ThreadParameterStruct();
									offlineNO.Add(i);
									//offline也可以报错用，再base函数里也做调用
									CUnumber = CUnumber - 1;
									logger.WriteLog("S7建立连接失败");
								}
							}

						}

						//去除连接不上的索引
						ArrayList indexoffline = new ArrayList();
						// A list copy, so the unit counts of offline addresses can be removed by
						// index.
						List<int> ff = new List<int>(numberofsinamic);

						for (int i = 0; i < parameter.Length; i++)
						{
							// An offline row's only entry never received a client, so a null
							// client marks it offline; indexoffline is filled in ascending order.
							if (parameter[i][0].Client.client == null)
								indexoffline.Add(i);
						}



						if (indexoffline.Count > 0)
						{
							int u = 0;

							for (int i = 0; i < indexoffline.Count; i++)
							{
								// Each removal shifts later items down by one, so u subtracts the
								// removals already made; offline indices 1 and 3 remove item 1 and
								// then item 2.
								ff.RemoveAt(Convert.ToInt16(indexoffline[i]) - u);
								u = u + 1;
							}
							numberofsinamic = ff.ToArray();

							int U = 0;
							for (int i = 0; i < indexoffline.Count; i++)
							{
								// dt rows are removed the same way, which keeps dt row t aligned
								// with numberofsinamic[t] and with the filtered parameter row t.
								dt.Rows.RemoveAt(Convert.ToInt16(indexoffline[i]) - U);
								U = U + 1;
							}
						}
						// Keeps only rows with at least one entry holding an S7MultiVar. Offline
						// rows have none, so the result has CUnumber rows in their original order.
						parameter = parameter.Where(data => data.Any(item => item.Client.s7multivar != null)).ToArray();
						if (parameter.Count() != 0)
						{
							// The offline index list is carried on the first entry of the first
							// surviving row.
							parameter[0][0].OfflineNO = offlineNO;

							// Resized to the online count: one row per connected address.
							parameterF = new ThreadParameterStruct[CUnumber][];
							for (int t = 0; t < CUnumber; t++)
							{
								switch (parameter[t][0].VectorType)
								{
									case "G120":
                                    case "g120":

										parameterF[t] = new ThreadParameterStruct[1];
										// G120 rows are taken whole; the new one-entry array is
										// replaced by the reference to parameter[t].
										parameterF[t] = parameter[t];

										parameterF[t][0].DeviceName = parameter[t][0].DeviceName;
										break;
									default:
										//增加DCM的判断  20241204
										if (parameter[t][0].VectorType.Contains("V90") || parameter[t][0].VectorType.Contains("V90") || parameter[t][0].VectorType.Contains("DCM"))
										{
											// V90 and DCM rows copy only their first two entries
											// into a fresh array.
											parameterF[t] = new ThreadParameterStruct[2];
											for (int l = 0; l < 2; l++)
											{
												parameterF[t][l] = parameter[t][l];
											}
											parameterF[t][0].DeviceName = parameter[t][0].DeviceName;
										}
										else
										{
											// Other rows take numberofsinamic[t] units, picking
											// slot indices from the viable list on entry 0, so
											// unrecognised slots and gaps are dropped. With viable
											// [0, 3], slots 0 and 3 become entries 0 and 1.
											parameterF[t] = new ThreadParameterStruct[numberofsinamic[t]];
											for (int l = 0; l < numberofsinamic[t]; l++)
											{
												parameterF[t][l] = parameter[t][Convert.ToInt16(parameter[t][0].invaidNO[l])];

												parameterF[t][l].DeviceName = parameter[t][l].DeviceName;
											}
										}
										
										
										break;
								}
							}
						}
					}
					catch (Exception e)
					{
						// The catch only logs; parameterF then holds whatever was assigned before
						// the exception, possibly rows that are still null.
						logger.WriteLog(e.ToString() + e.StackTrace + "初始化");
					}

					#region [初始化trace]

					try
					{
						// Tracing is on for every unit of an address unless column 16 of its row
						// reads "false"; dt row i matches parameterF row i after the offline
						// removal.
						for (int i = 0; i < CUnumber; i++)
						{
							for (int j = 0; j < parameterF[i].Count(); j++)
							{
								if (dt.Rows[i][16].ToString() == "false")
								{
									parameterF[i][j].traceon = false;
								}
								else { parameterF[i][j].traceon = true; }
							}
						}

						TraceStruct[] trace1 = new TraceStruct[CUnumber];
						TraceStruct[] trace2 = new TraceStruct[CUnumber];

						// Single-request arrays reused for every unit; their ParameterIndex is
						// never set, so it stays at its default of 0.
						ParameterStruct[] p1 = new ParameterStruct[1];
						ParameterStruct[] p2 = new ParameterStruct[1];

						ReadWriteResult r0 = new ReadWriteResult();

						for (int tt = 0; tt < CUnumber; tt++)
						{
							Auxnumber = new int[CUnumber];
							Auxnumber2 = new int[CUnumber];
							// Gives each unit its own empty trace lists; entry 0's lists are
							// replaced at the end of this iteration by the row-level lists.
							for (int j = 0; j < parameterF[tt].Count(); j++)
							{
								parameterF[tt][j].trace1 = new TraceStruct();
								parameterF[tt][j].trace1.TraceInverterNo = new ArrayList();
								parameterF[tt][j].trace1.VectorName = new ArrayList();
								parameterF[tt][j].trace1.VectorType = new ArrayList();

								parameterF[tt][j].trace2 = new TraceStruct();
								parameterF[tt][j].trace2.TraceInverterNo = new ArrayList();
								parameterF[tt][j].trace2.VectorName = new ArrayList();
								parameterF[tt][j].trace2.VectorType = new ArrayList();


							}
							// trace1 and trace2 receive the same units in the same order, so their
							// lists always have equal length.
							trace1[tt].VectorType = new ArrayList();
							trace1[tt].VectorName = new ArrayList();
							trace1[tt].TraceInverterNo = new ArrayList();

							trace2[tt].VectorType = new ArrayList();
							trace2[tt].VectorName = new ArrayList();
							trace2[tt].TraceInverterNo = new ArrayList();

							if (parameterF[tt].Count() != 0)
							{
								//p1应该是获取轴序号，p2 是获取电压

								for (int q = 0; q < parameterF[tt].Count(); q++)
								{
									// Only these unit types become trace candidates. Each is
									// appended to both trace lists, with its drive number taken
									// from item 0 of its parameter list.
									if (parameterF[tt][q].VectorType == "S120MM" || parameterF[tt][q].VectorType == "SLM" || parameterF[tt][q].VectorType == "ALM" || parameterF[tt][q].VectorType == "G130MM" || parameterF[tt][q].VectorType == "G150MM" || parameterF[tt][q].VectorType == "G120" || parameterF[tt][q].VectorType.Contains("DCM"))
									{

										trace1[tt].VectorType.Add(parameterF[tt][q].VectorType);
										trace1[tt].DeviceName = parameterF[tt][0].DeviceName;
										trace1[tt].TraceS7Client = parameterF[tt][0].Client;
										trace1[tt].TraceInverterNo.Add(parameterF[tt][q].parameters[0].InverterNo);
										trace1[tt].VectorName.Add(parameterF[tt][q].VectorName);
										trace2[tt].VectorType.Add(parameterF[tt][q].VectorType);
										trace2[tt].DeviceName = parameterF[tt][0].DeviceName;
										trace2[tt].TraceS7Client = parameterF[tt][0].Client;
										trace2[tt].TraceInverterNo.Add(parameterF[tt][q].parameters[0].InverterNo);
										trace2[tt].VectorName.Add(parameterF[tt][q].VectorName);

										// Non-DCM candidates also read item 5 of their parameter
										// list into DCVoltage, so their tables need at least six
										// items.
										if(!parameterF[tt][q].VectorType.Contains("DCM"))
										{
											p2[0].InverterNo = parameterF[tt][q].parameters[5].InverterNo;
											p2[0].ParameterNo = parameterF[tt][q].parameters[5].ParameterNo;
											p2[0].ParameterDataType = parameterF[tt][q].parameters[5].ParameterDataType;
											r0 = MethodLibrary.ReadInverterParameterwithIndexbyS7(parameterF[tt][q].Client, p2);
											parameterF[tt][q].DCVoltage = r0.Readresult[0];
										}
									}

									// Every unit, candidate or not, reads item 0 of its parameter
									// list into r2.
									p1[0].InverterNo = parameterF[tt][q].parameters[0].InverterNo;
									p1[0].ParameterNo = parameterF[tt][q].parameters[0].ParameterNo;
									p1[0].ParameterDataType = parameterF[tt][q].parameters[0].ParameterDataType;
									r0 = MethodLibrary.ReadInverterParameterwithIndexbyS7(parameterF[tt][q].Client, p1);
									parameterF[tt][q].r2 = r0.Readresult[0];
								}
							}

							// The row-level trace lists are stored on entry 0, which is where the
							// selection below reads them.
							parameterF[tt][0].trace1 = trace1[tt];
							parameterF[tt][0].trace2 = trace2[tt];
						}

						//筛选trace的数据来

						if (dt.Rows.Count > 0)
						{
							string[] deviceName1 = new string[dt.Rows.Count];
							string[] deviceName2 = new string[dt.Rows.Count];
							string[] traceon1 = new string[dt.Rows.Count];

							for (int q = 0; q < CUnumber; q++)
							{
								// Columns 12 and 13 hold the unit names chosen for trace1 and
								// trace2, and column 14 holds the speed text for trace2.
								deviceName1[q] = dt.Rows[q][12].ToString();
								deviceName2[q] = dt.Rows[q][13].ToString();
								parameterF[q][0].trace2.speed = dt.Rows[q][14].ToString();

								// Picks the first unit whose name matches, and falls back to index
								// 0 on a miss. Example: names [A, B, C] with choice B give 1, and
								// choice D gives 0. With no candidates the loop never runs and the
								// previous value stays.
								for (int idx = 0; idx < parameterF[q][0].trace1.VectorName.Count; idx++)
								{
									if (parameterF[q][0].trace1.VectorName[idx].ToString() == deviceName1[q])
									{
										parameterF[q][0].trace1.TraceByCustomer = idx;
										Auxnumber[q] = idx;
										break;
									}
									else
									{
										parameterF[q][0].trace1.TraceByCustomer = 0;
										Auxnumber[q] = 0;
									}
								}
								// Bounded by trace1's count, which equals trace2's because both
								// lists were filled together.
								for (int idx = 0; idx < parameterF[q][0].trace1.VectorName.Count; idx++)
								{
									if (parameterF[q][0].trace2.VectorName[idx].ToString() == deviceName2[q])
									{
										parameterF[q][0].trace2.TraceByCustomer = idx;
										Auxnumber2[q] = idx;
										break;
									}
									else
									{
										parameterF[q][0].trace2.TraceByCustomer = 0;
										Auxnumber2[q] = 0;
									}
								}

								// Starts at most one trace per address. The first candidate with
								// tracing on and a DCVoltage above 500 calls Trace1Active for the
								// chosen trace1 unit, not for the unit being tested, and the loop
								// then stops.
								for (int idx = 0; idx < parameterF[q].Count(); idx++)
								{
									if (parameterF[q][idx].VectorType == "S120MM" || parameterF[q][idx].VectorType == "SLM" || parameterF[q][idx].VectorType == "ALM" || parameterF[q][idx].VectorType == "G130MM" || parameterF[q][idx].VectorType == "G150MM" || parameterF[q][idx].VectorType == "G120")
									{
										if (parameterF[q][0].traceon)
										{
											if (Convert.ToSingle(parameterF[q][idx].DCVoltage) > 500)
											{
												Trace1Active(parameterF[q][0].trace1.TraceS7Client, Convert.ToInt16(parameterF[q][0].trace1.TraceInverterNo[parameterF[q][0].trace1.TraceByCustomer]), parameterF[q][0].trace1.VectorType[parameterF[q][0].trace1.TraceByCustomer].ToString(), parameterF[q][0].trace1.VectorName[parameterF[q][0].trace1.TraceByCustomer].ToString(), parameterF[q][0].HostIP);

												break;
											}
										}

									}
								}
							}
						}
						else
						{
							// Reached only when every configured row has been removed.
							logger.WriteLog("检查trace配置情况，没有trace对象");
						}

					}
					catch (Exception e)
					{
						logger.WriteLog(e.ToString() + e.StackTrace + "初始化设置trace");
					}
					#endregion

					#region [初始化license]
					// The serial and 7843 reads each have their own catch, so a failure in one
					// still lets the other run.
					try
					{
						try
						{
							//循环获取7758
							int U7758NumberStart = 16;
							// Five requests: items 0 to 3 ask for indices 16 to 19 of 7758 and
							// item 4 asks for index 1 of 2114, so one read returns the serial tail
							// and the operating time together.
							ParameterStruct[] condition308 = new ParameterStruct[5];
							ReadWriteResult rr = new ReadWriteResult();

							condition308[4].ParameterDataType = "u32";
							condition308[4].ParameterIndex = 1;
							condition308[4].InverterNo = 1;
							condition308[4].ParameterNo = "2114";

							// With U7758NumberStart = 16, j runs from 16 to 19 and fills items j -
							// 16, that is items 0 to 3.
							for (int j = U7758NumberStart; j < 20; j++)
							{
								condition308[j - U7758NumberStart].ParameterDataType = "u16";
								condition308[j - U7758NumberStart].ParameterIndex = j;
								condition308[j - U7758NumberStart].ParameterNo = "7758";
								condition308[j - U7758NumberStart].InverterNo = 1;
							}

							// The first read covers indices 0 to 15 of 7758.
							ParameterStruct[] condition7758 = new ParameterStruct[U7758NumberStart];
							ReadWriteResult rr7758 = new ReadWriteResult();
							for (int j = 0; j < U7758NumberStart; j++)
							{
								condition7758[j].ParameterDataType = "u16";
								condition7758[j].ParameterIndex = j;
								condition7758[j].ParameterNo = "7758";
								condition7758[j].InverterNo = 1;
							}

							for (int i = 0; i < CUnumber; i++)
							{
								string str3 = null;
								string str4 = null;
								string[] str2 = new string[20];

								// The result of the 16-index read decides the path: if it fails,
								// only the operating time is read and the serial stays empty.
								rr7758 = MethodLibrary.ReadInverterParameterwithIndexbyS7(parameterF[i][0].Client, condition7758);
								//old数据有异常的时候，小于4.6就会报错
								if (rr7758.success == false)
								{
									ParameterStruct[] condition2114 = new ParameterStruct[1];
									condition2114[0].ParameterDataType = "u32";
									condition2114[0].ParameterIndex = 1;
									condition2114[0].InverterNo = 1;
									condition2114[0].ParameterNo = "2114";
									rr = MethodLibrary.ReadInverterParameterwithIndexbyS7(parameterF[i][0].Client, condition2114);
									// The same 2114 index used by the normal path, read on its
									// own.
									parameterF[i][0].CUOperateTime = rr.Readresult[0];
									parameterF[i][0].SNnumber = "";
								}
								else
								{
									// Readresult 0 to 3 supply characters 16 to 19, and Readresult
									// 4 is the operating time.
									rr = MethodLibrary.ReadInverterParameterwithIndexbyS7(parameterF[i][0].Client, condition308);

									for (int j = 0; j < U7758NumberStart; j++)
									{
										str2[j] = rr7758.Readresult[j];
									}

									for (int j = 0; j < 20 - U7758NumberStart; j++)
									{
										str2[j + U7758NumberStart] = rr.Readresult[j];
									}

									// Each of the 20 readings is parsed as an Int16 and cast to a
									// character, then NUL characters are removed, so readings 65,
									// 66, 0 give "AB". A reading that does not parse throws, and
									// the catch then skips the remaining addresses.
									for (int j = 0; j < 20; j++)
									{
										str3 = str3 + (char)(Convert.ToInt16(str2[j]));
									}
									str4 = str3.Replace("\0", "");

									parameterF[i][0].SNnumber = str4;

									parameterF[i][0].CUOperateTime = rr.Readresult[4];
								}
							}
						}
						catch (Exception e)
						{ logger.WriteLog(e.ToString() + "初始化设置7758"); }

						try
						{
							//p7843解读程序2021081904

							ParameterStruct[] condition7843part1 = new ParameterStruct[16];
							// The 7843 text is read in two parts, indices 0 to 15 and 16 to 19,
							// and joined into the same 20-character layout as the serial above.
							ParameterStruct[] condition7843part2 = new ParameterStruct[4];

							ReadWriteResult rrp7843pone = new ReadWriteResult();
							ReadWriteResult rrp7843ptwo = new ReadWriteResult();

							string str6 = "";
							string str7 = "";

							string[] calc7843 = new string[20];

							for (int j = 0; j < 16; j++)
							{
								condition7843part1[j].InverterNo = 1;
								condition7843part1[j].ParameterNo = "7843";
								condition7843part1[j].ParameterDataType = "u16";
								condition7843part1[j].ParameterIndex = j;
							}
							for (int j = 0; j < 4; j++)
							{
								condition7843part2[j].InverterNo = 1;
								condition7843part2[j].ParameterNo = "7843";
								condition7843part2[j].ParameterDataType = "u16";
								condition7843part2[j].ParameterIndex = 16 + j;
							}
							for (int i = 0; i < CUnumber; i++)
							{
								// str6 is reset for each address; calc7843 is reused, but all 20
								// slots are overwritten before it is read.
								str6 = "";
								rrp7843pone = MethodLibrary.ReadInverterParameterwithIndexbyS7(parameterF[i][0].Client, condition7843part1);
								for (int j = 0; j < 16; j++)
								{
									calc7843[j] = rrp7843pone.Readresult[j];
								}

								//add partttwo
								rrp7843ptwo = MethodLibrary.ReadInverterParameterwithIndexbyS7(parameterF[i][0].Client, condition7843part2);
								for (int j = 0; j < 4; j++)
								{
									calc7843[j + 16] = rrp7843ptwo.Readresult[j];
								}

								for (int j = 0; j < 20; j++)
								{
									str6 = str6 + (char)(Convert.ToInt16(calc7843[j]));
								}
								str7 = str6.Replace("\0", "");

								// Stored on entry 0 only, like the serial and the operating time.
								parameterF[i][0].r7843SNnumber = str7;
							}
						}
						catch (Exception e)
						{ logger.WriteLog(e.ToString() + "初始化设置7843"); }
					}
					catch (Exception e) 
					{ logger.WriteLog(e.ToString() + "初始化设置license"); }

					#endregion

					try
					{
						// Unit counts come from parameterF itself, so rows built by every path are
						// covered.
						for (int i = 0; i < CUnumber; i++)
						{
							for (int j = 0; j < parameterF[i].Count(); j++)
							{
								//增加cu变流器类型的筛查
								if (!parameterF[i][j].VectorType.Contains("CU"))
								{
									ParameterStruct[] condition500 = new ParameterStruct[1];
									condition500[0].ParameterDataType = "i16";
									condition500[0].ParameterIndex = 0;
									condition500[0].ParameterNo = "505";
									condition500[0].InverterNo = parameterF[i][j].parameters[0].InverterNo;

									ReadWriteResult r505 = MethodLibrary.ReadInverterParameterwithIndexbyS7(parameterF[i][j].Client, condition500);

									// Only the first value of the 505 read is kept.
									parameterF[i][j].P505 = r505.Readresult[0];

									//增加P2000点位监测，根据需求设置LM和MM监测，监测到直接写在对象里

									//设置p2000的数据读取

									//在原来的p500外增加LM的olp功能。

									if (!parameterF[i][j].VectorType.Contains("LM"))
									{
										// Types without LM in the label read parameters 2000 to
										// 2006 as floats, seven values in all.
										ParameterStruct[] conditionp2000 = new ParameterStruct[7];

										for (int pp = 0; pp < 7; pp++)
										{
											conditionp2000[pp].ParameterDataType = "float";
											conditionp2000[pp].ParameterNo = (2000 + pp).ToString();
											conditionp2000[pp].ParameterIndex = 0;
											conditionp2000[pp].InverterNo = parameterF[i][j].parameters[0].InverterNo;
										}

										ReadWriteResult rp2000 = MethodLibrary.ReadInverterParameterwithIndexbyS7(parameterF[i][j].Client, conditionp2000);

										// The whole result array is stored, so P2000[n] lines up
										// with request n.
										parameterF[i][j].P2000 = rp2000.Readresult;
									}
									else
									{
										// LM types read six floats and skip 2003: for pp 0 to 2
										// the number is 2000 + pp, and for pp 3 to 5 it is 2000 +
										// pp + 1, so pp = 3 gives 2004.
										ParameterStruct[] conditionp2000 = new ParameterStruct[6];

										for (int pp = 0; pp < 6; pp++)
										{
											if (pp < 3)
											{
												conditionp2000[pp].ParameterDataType = "float";
												conditionp2000[pp].ParameterNo = (2000 + pp).ToString();
												conditionp2000[pp].ParameterIndex = 0;
												conditionp2000[pp].InverterNo = parameterF[i][j].parameters[0].InverterNo;
											}
											else
											{
												conditionp2000[pp].ParameterDataType = "float";
												conditionp2000[pp].ParameterNo = (2000 + pp + 1).ToString();
												conditionp2000[pp].ParameterIndex = 0;
												conditionp2000[pp].InverterNo = parameterF[i][j].parameters[0].InverterNo;
											}
										}


										ReadWriteResult rp2000 = MethodLibrary.ReadInverterParameterwithIndexbyS7(parameterF[i][j].Client, conditionp2000);

										// Here P2000[3] holds 2004, not 2003, so its positions
										// differ from the non-LM layout.
										parameterF[i][j].P2000 = rp2000.Readresult;
									}

								}



							}
						}
					}
					catch (Exception e) { logger.WriteLog("初始化P500设置有误" + e); }

					}
				}
				else
				{
					// parameterF is still CUnumber long here, which is 0, so there is no row to mark.
					if (parameterF.Length > 0)
					{
						parameterF[0][0].NoAxis = true;
					}
					logger.WriteLog("非simoition没有对象");
				}

				//如果没有变流器对象，直接进入下一次模块
				if (CUnumber == 0)

				{
					// CUnumber is also 0 here when every configured address failed to connect, so
					// this logs in that case as well as when none was configured.
					logger.WriteLog( "非simoition没有对象");
				}
				// When collection is off, or the online stage was never reached, the returned rows
				// are null; otherwise each row holds the units of one connected address.
				return parameterF;

			}

            #endregion
        }
		
	}
}
