/*
 * Keeps a SQLite file next to the executable as the store for simulated transactions and for a few
 * counters that must survive restarts. The constructor opens one shared connection and upgrades
 * the schema step by step from the row in Versions. It then loads the highest sequence number and
 * two stored counters into static fields of EFTState and EFTmsgValues. CreateTransaction inserts a
 * row built from those static fields, and CommitTransaction or RollbackTransaction then update or
 * delete that row by its TrxSeqNum. Reversals and debits after a preauth first call a
 * GetOrigValues method to load the original row into EFTState, then the matching Create method
 * flags that row and inserts the new one.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Data.SQLite;

namespace TRMSimulator
{
    public class DataBase
    {
        /// <summary>
        /// Opened once in the constructor and used by every method; if opening fails the
        /// constructor returns early, so later calls get a connection that is null or not open.
        /// </summary>
        private SQLiteConnection con;
        /// <summary>
        /// The database file sits in the application's startup folder; SQLite creates an empty file
        /// there if none exists, which the upgrade steps below then fill.
        /// </summary>
        private string conString = "Data Source = " + Application.StartupPath + "\\DB_TRMSimulator.s3db";

        /// <summary>
        /// Status text for callers; it is replaced only when opening the connection fails.
        /// </summary>
        public string InfoMessage = "DB ok";

        public DataBase()
        {
            try
            {
                con = new SQLiteConnection(conString);
                con.Open();
            }
            catch (Exception e)
            {
                DebugPrint.Print(1, "ERROR: DataBase could not start {0}", e.ToString());
                InfoMessage = "DB constructor probleme";
                return;
            }

            // check for version info

            string sql;
            SQLiteCommand qcom;
            object O;
            // Version 0 means no schema yet; each upgrade block below moves it up by one.
            long Version = 0;

            try
            {
                sql = "SELECT MAX(Version) as Expr1 from Versions WHERE (Id = 1)";
                qcom = new SQLiteCommand(sql, con);
                O = qcom.ExecuteScalar();
                // MAX over no matching rows still returns one row holding DBNull, so an empty
                // Versions table gives 0; System.Data.SQLite returns integer columns as long,
                // hence the cast.
                if (O.GetType() == typeof(DBNull))
                {
                    Version = 0;
                }
                else
                {
                    Version = (long)O;
                }
            }
            catch (Exception)
            {
                // A missing Versions table makes the query throw, which is treated the same as
                // version 0 so the table gets created.
                Version = 0;
            }

            // Set version 1
            if (Version == 0)
            {
                // The upgrade blocks run in order, so a new file goes from 0 to 1 to 2 in one
                // constructor call; if a step fails, Version keeps its old value and the later
                // steps are skipped.
                try
                {
                    sql = "CREATE TABLE [Versions] ([Id] INTEGER  NOT NULL PRIMARY KEY,[Version] INTEGER DEFAULT '0' NOT NULL)";
                    SQLiteCommand com = new SQLiteCommand(sql, con);
                    com.ExecuteNonQuery();
                    com.CommandText = "INSERT INTO Versions(Id, Version) VALUES(1,1)";
                    com.ExecuteNonQuery();
                    Version = 1;
                }
                catch (Exception e) {
                    DebugPrint.Print(1, "ERROR: DataBase could not set to Version 1: {0}", e.ToString());
                }
            }

            // Set version 2
            if (Version == 1)
            {
                try
                {
                    // IsReversed and IsCompleted are the flags the lookup methods filter on; a row
                    // counts as open only while both are 0.
                    sql = @"CREATE TABLE [Transactions] (
                                    [Id] INTEGER  PRIMARY KEY AUTOINCREMENT NOT NULL,
                                    [DateTime] datetime  NOT NULL,
                                    [TrxSeqNum] INTEGER NOT NULL,
                                    [TrxType] char(10) NOT NULL,
                                    [AmountAuth] INTEGER  NOT NULL,
                                    [AmountCommitted] INTEGER  NOT NULL,
                                    [AmountCompleted] INTEGER  NOT NULL,
                                    [Currency] char(4) NOT NULL,
                                    [RefNumber] char(30) NOT NULL,
                                    [ActSeqCnt] INTEGER  NOT NULL,
                                    [BookingPeriod] INTEGER  NOT NULL,
                                    [IsReversed] INTEGER  NOT NULL,
                                    [IsCompleted] INTEGER  NOT NULL
                                )";
                    SQLiteCommand com = new SQLiteCommand(sql, con);
                    com.ExecuteNonQuery();
                    com.CommandText = "UPDATE Versions SET Version = 2 WHERE (Id = 1)";
                    com.ExecuteNonQuery();
                    Version = 2;
                }
                catch (Exception e)
                {
                    DebugPrint.Print(1, "ERROR: DataBase could not set to Version 2: {0}", e.ToString());
                }
            }

            // Derives the starting base from the highest stored sequence number: with a maximum
            // TrxSeqNum of 21000305 the base is 305, and an empty table gives 208;
            // CreateTransaction increments it before each insert.
            sql = "SELECT MAX(TrxSeqNum) as Expr1 from Transactions";
            SQLiteCommand com1 = new SQLiteCommand(sql, con);
            O = com1.ExecuteScalar();
            if (O.GetType() == typeof(DBNull))
            {
                EFTState.RefNumBase = 208;
            }
            else
            {
                EFTState.RefNumBase = (int)((long)O - 21000000);
            }

            // Versions rows with Id 2 and Id 3 do not hold schema versions but store actseq and
            // BookingPeriod across restarts; the defaults are inserted on first run so the UPDATEs
            // in CreateTransaction find a row.
            com1.CommandText = "SELECT MAX(Version) as Expr1 from Versions WHERE (Id = 2)";
            O = com1.ExecuteScalar();
            if (O.GetType() == typeof(DBNull))
            {
                EFTmsgValues.actseq = 26;
                com1.CommandText = "INSERT INTO Versions(Id, Version) VALUES(2,26)";
                com1.ExecuteNonQuery();
            }
            else
            {
                // The value is unboxed as long first, because a direct cast of the boxed Int64 to
                // int would throw.
                EFTmsgValues.actseq = (int)(long)O;
            }

            com1.CommandText = "SELECT MAX(Version) as Expr1 from Versions WHERE (Id = 3)";
            O = com1.ExecuteScalar();
            if (O.GetType() == typeof(DBNull))
            {
                EFTState.BookingPeriod = 8;
                com1.CommandText = "INSERT INTO Versions(Id, Version) VALUES(3,8)";
                com1.ExecuteNonQuery();
            }
            else
            {
                EFTState.BookingPeriod = (int)(long)O;
            }
        }

        /// <summary>
        /// Inserts one row describing the current transaction from static EFTState and EFTmsgValues
        /// fields, then writes actseq and BookingPeriod back to Versions so they persist across
        /// restarts.
        /// </summary>
        public void CreateTransaction()
        {
            string trxType
                = "";
            EFTState.RefNumBase++;
            // Any transaction type not listed is stored as "debit". A reversal's label comes from
            // FunctionCodeOrig, so GetOrigValuesForReversal must run first; the default "reversal"
            // label covers any other original type.
            switch (EFTmsgValues.transactionType)
            {
                case EFT_XACT_TYPE.EFT_X_DEBIT:
                    trxType = "debit";
                    break;
                case EFT_XACT_TYPE.EFT_X_CREDIT:
                    trxType = "credit";
                    break;
                case EFT_XACT_TYPE.EFT_X_PREAUTH:
                    trxType = "preauth";
                    break;
                case EFT_XACT_TYPE.EFT_X_DEBIT_PREAUT:
                    trxType = "debit-preauth";
                    break;
                case EFT_XACT_TYPE.EFT_X_REVERSAL:
                    switch (EFTState.FunctionCodeOrig)
                    {
                        case EFT_XACT_TYPE.EFT_X_DEBIT:
                            trxType = "reversal-debit";
                            break;
                        case EFT_XACT_TYPE.EFT_X_CREDIT:
                            trxType = "reversal-credit";
                            break;
                        case EFT_XACT_TYPE.EFT_X_PREAUTH:
                            trxType = "reversal-preauth";
                            break;
                        case EFT_XACT_TYPE.EFT_X_DEBIT_PREAUT:
                            trxType = "reversal-debit-preauth";
                            break;
                        default:
                            trxType = "reversal";
                            break;
                    }
                    break;
                default:
                    trxType = "debit";
                    break;
            }

	        SQLiteCommand com = con.CreateCommand();
            com.CommandText = "INSERT INTO Transactions(DateTime, TrxSeqNum, TrxType, AmountAuth, AmountCommitted, AmountCompleted, Currency, RefNumber, ActSeqCnt, BookingPeriod, IsReversed, IsCompleted) VALUES(@DateTime, @TrxSeqNum, @TrxType, @AmountAuth, @AmountCommitted, @AmountCompleted, @Currency, @RefNumber, @ActSeqCnt, @BookingPeriod, @IsReversed, @IsCompleted)";
            SQLiteParameter p = new SQLiteParameter("@DateTime");
            p.Value = DateTime.Now;
            com.Parameters.Add(p);
            p = new SQLiteParameter("@TrxSeqNum");
            p.Value = EFTState.TrxSeqNum;
            com.Parameters.Add(p);
            p = new SQLiteParameter("@TrxType");
            p.Value = trxType;
            com.Parameters.Add(p);

            // For a debit completing a preauth, AmountAuth keeps the preauth's amount loaded by
            // GetOrigValuesForDebitPreauth and AmountCompleted gets the new amount: a preauth of
            // 5000 completed by a debit of 4200 gives 5000 and 4200. Every other type stores its
            // own amount as AmountAuth and 0 as completed.
            if (EFTmsgValues.transactionType == EFT_XACT_TYPE.EFT_X_DEBIT_PREAUT)
            {
                p = new SQLiteParameter("@AmountAuth");
                p.Value = EFTState.TrxAmountOrig;
                com.Parameters.Add(p);
                p = new SQLiteParameter("@AmountCompleted");
                p.Value = EFTState.AuthAmount;
                com.Parameters.Add(p);
            }
            else
            {
                p = new SQLiteParameter("@AmountAuth");
                p.Value = EFTState.AuthAmount;
                com.Parameters.Add(p);
                p = new SQLiteParameter("@AmountCompleted");
                p.Value = 0;
                com.Parameters.Add(p);
            }
            // Always 0 at insert; CommitTransaction fills it in later for the same TrxSeqNum.
            p = new SQLiteParameter("@AmountCommitted");
            p.Value = 0;
            com.Parameters.Add(p);

            p = new SQLiteParameter("@Currency");
            p.Value = EFTmsgValues.amountCurrency;
            com.Parameters.Add(p);

            p = new SQLiteParameter("@RefNumber");
            p.Value = EFTState.RefNumber;
            com.Parameters.Add(p);
            p = new SQLiteParameter("@ActSeqCnt");
            p.Value = EFTmsgValues.actseq;
            com.Parameters.Add(p);
            p = new SQLiteParameter("@BookingPeriod");
            p.Value = EFTState.BookingPeriod;
            com.Parameters.Add(p);

            // New rows start neither reversed nor completed, which is what lets the lookup methods
            // find them later.
            p = new SQLiteParameter("@IsReversed");
            p.Value = 0;
            com.Parameters.Add(p);
            p = new SQLiteParameter("@IsCompleted");
            p.Value = 0;
            com.Parameters.Add(p);
	
            // A failed insert is only logged, and the counter updates below still run.
            try
            {
                com.ExecuteNonQuery();
            }
            catch (Exception e) {
                DebugPrint.Print(2, "db.CreateTransaction() Error: ExecuteNonQuery(): " + e.Message);
        }

            // One command with two parameters is reused, with only the values changed between the
            // two executions.
            com = con.CreateCommand();
            com.CommandText = "UPDATE Versions SET Version = @Version WHERE (Id = @Id)";
            SQLiteParameter Version = new SQLiteParameter("@Version");
            com.Parameters.Add(Version);
            SQLiteParameter Id = new SQLiteParameter("@Id");
            com.Parameters.Add(Id);

            try
            {
                Version.Value = EFTmsgValues.actseq;
                Id.Value = 2;
                com.ExecuteNonQuery();

                Version.Value = EFTState.BookingPeriod;
                Id.Value = 3;
                com.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                DebugPrint.Print(2, "db.CommitTransaction() Error: " + e.Message);
            }
        }

        /// <summary>
        /// Stores the committed amount on every row whose TrxSeqNum equals the current one; if none
        /// match, nothing changes and nothing is reported.
        /// </summary>
        public void CommitTransaction()
        { 
            SQLiteCommand com = con.CreateCommand();
            com.CommandText = "UPDATE Transactions SET AmountCommitted = @AmountCommitted WHERE (Transactions.TrxSeqNum = @TrxSeqNum)";
            SQLiteParameter p = new SQLiteParameter("@AmountCommitted");
            p.Value = EFTState.CommitAmount;
            com.Parameters.Add(p);
            p = new SQLiteParameter("@TrxSeqNum");
            p.Value = EFTState.TrxSeqNum;
            com.Parameters.Add(p);

            try
            {
                com.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                DebugPrint.Print(2, "db.CommitTransaction() Error: " + e.Message);
            }
        }

        /// <summary>
        /// Deletes every row with the current TrxSeqNum; RefNumBase and the counters stored in
        /// Versions are left as they are.
        /// </summary>
        public void RollbackTransaction()
        {
            SQLiteCommand com = con.CreateCommand();
            com.CommandText = "DELETE FROM Transactions WHERE (Transactions.TrxSeqNum = @TrxSeqNum)";
            SQLiteParameter p = new SQLiteParameter("@TrxSeqNum");
            p.Value = EFTState.TrxSeqNum;
            com.Parameters.Add(p);

            try
            {
                com.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                DebugPrint.Print(2, "db.RollbackTransaction() Error: " + e.Message);
            }
        }

        /// <summary>
        /// Finds an open original for a reversal by comparing the argument with the TrxSeqNum
        /// column. It returns false when no open row matches, when the row's booking period differs
        /// from the current one, or when its type is not one of the four base types, so a row
        /// stored as a reversal cannot itself be reversed. Only the first matching row is read.
        /// </summary>
        public bool GetOrigValuesForReversal(string RefNumber)
        {
            bool ret;
            string sql = "SELECT * from Transactions WHERE (TrxSeqNum = @RefNumber) AND (IsReversed = 0) AND (IsCompleted = 0)";
            SQLiteCommand com = new SQLiteCommand(sql, con);
            SQLiteParameter p = new SQLiteParameter("@RefNumber");
            p.Value = RefNumber;
            com.Parameters.Add(p);
            using (SQLiteDataReader SQLreader = com.ExecuteReader())
            if (SQLreader.Read())
            {
                // A reversal is accepted only within the booking period the original was recorded
                // in.
                int BP = SQLreader.GetInt32(SQLreader.GetOrdinal("BookingPeriod"));
                if (BP != EFTState.BookingPeriod)
                {
                    DebugPrint.Print(2, "[ProcessStorno] BookingPeriod of reversal not equal Original");
                    return false;
                }
                string s = SQLreader.GetString(SQLreader.GetOrdinal("TrxType"));
                EFT_XACT_TYPE temp;
                switch (s)
                {
                    case "debit":
                        temp = EFT_XACT_TYPE.EFT_X_DEBIT;
                        break;
                    case "credit":
                        temp = EFT_XACT_TYPE.EFT_X_CREDIT;
                        break;
                    case "preauth":
                        temp = EFT_XACT_TYPE.EFT_X_PREAUTH;
                        break;
                    case "debit-preauth":
                        temp = EFT_XACT_TYPE.EFT_X_DEBIT_PREAUT;
                        break;
                    default:
                        return false;
                }
                // On success these three fields feed CreateReversalTransaction and the reversal
                // label chosen in CreateTransaction.
                EFTState.TrxSeqNumOriginalTrx = SQLreader.GetInt32(SQLreader.GetOrdinal("TrxSeqNum"));
                EFTState.FunctionCodeOrig = temp;
                // The committed amount is taken, not the authorised one, so a row never committed
                // yields 0.
                EFTState.TrxAmountOrig = SQLreader.GetInt32(SQLreader.GetOrdinal("AmountCommitted"));
                ret = true; // We have the data
            }
            else
            {
                  ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Marks the original row as reversed, then inserts the reversal row through
        /// CreateTransaction; it relies on TrxSeqNumOriginalTrx and FunctionCodeOrig loaded by
        /// GetOrigValuesForReversal. The insert runs even if the flag update failed.
        /// </summary>
        public void CreateReversalTransaction()
        {
            string sql = "UPDATE Transactions SET IsReversed = 1 WHERE (TrxSeqNum = @TrxSeqNum)";
            SQLiteCommand com = new SQLiteCommand(sql, con);
            SQLiteParameter p = new SQLiteParameter("@TrxSeqNum");
            p.Value = EFTState.TrxSeqNumOriginalTrx;
            com.Parameters.Add(p);

            try
            {
                com.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                DebugPrint.Print(2, "db.CreateReversalTransaction() Error: " + e.Message);
            }
            CreateTransaction();
        }


        /// <summary>
        /// Finds an open preauth by its RefNumber column and loads its sequence number and
        /// authorised amount into EFTState; CreateTransaction later stores that amount as
        /// AmountAuth of the completing debit. Only the first match is used.
        /// </summary>
        public bool GetOrigValuesForDebitPreauth(string RefNumber)
        {
            bool ret;
            string sql = "SELECT * from Transactions WHERE (RefNumber = @RefNumber) AND (TrxType = 'preauth') AND (isReversed = 0) AND (IsCompleted = 0)";
            SQLiteCommand com = new SQLiteCommand(sql, con);
            SQLiteParameter p = new SQLiteParameter("@RefNumber");
            p.Value = RefNumber;
            com.Parameters.Add(p);
            using (SQLiteDataReader SQLreader = com.ExecuteReader())
            if (SQLreader.Read())
            {
                EFTState.TrxSeqNumOriginalTrx = SQLreader.GetInt32(SQLreader.GetOrdinal("TrxSeqNum"));
                EFTState.FunctionCodeOrig = EFT_XACT_TYPE.EFT_X_PREAUTH;
                EFTState.TrxAmountOrig = SQLreader.GetInt32(SQLreader.GetOrdinal("AmountAuth"));
                ret = true; // We have the data
            }
            else
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Writes the new transaction's TrxSeqNum into the preauth's IsCompleted column; any
        /// nonzero value there stops the row from matching the IsCompleted = 0 lookups, so a
        /// preauth can be completed once. The completing debit row is then inserted through
        /// CreateTransaction.
        /// </summary>
        public void CreateDebitPreauthTransaction()
        {
            string sql = "UPDATE Transactions SET IsCompleted = @TrxSeqNum WHERE (TrxSeqNum = @TrxSeqNumOrig)";
            SQLiteCommand com = new SQLiteCommand(sql, con);
            SQLiteParameter p = new SQLiteParameter("@TrxSeqNumOrig");
            p.Value = EFTState.TrxSeqNumOriginalTrx;
            com.Parameters.Add(p);
            p= new SQLiteParameter("@TrxSeqNum");
            p.Value = EFTState.TrxSeqNum;
            com.Parameters.Add(p);
            // A failed flag update is only logged, and the new row is inserted anyway.
            try
            {
                com.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                DebugPrint.Print(2, "db.CreateReversalTransaction() Error: " + e.Message);
            }
            CreateTransaction();
        }
    }
}
