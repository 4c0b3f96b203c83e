/*
 * Gives each test its own temporary folder, holding a SQLite database and a company XML file whose
 * path is published in QB_COMPANY_FILE. It signs in an admin user and saves a company for the
 * session. xUnit makes a new test-class instance per test, so the constructor and Dispose run
 * around every test, and Dispose removes everything the test wrote. The database path, session and
 * environment variable are all process-wide. The same file also defines a CommandHandler in the
 * view-model namespace, which runs commands without WPF.
 */
using Controller;
using Model.Concrete;
using Model.Entities;
using System;
using System.IO;
using System.Windows.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JalmeNo.Tests
{
    /// <summary>
    /// Each test's own world: a temporary database, a QuickBooks company file for the stand-in,
    /// and an open company in the session.
    /// </summary>
    public class Escenario : IDisposable
    {
        /// <summary>
        /// Used for the saved company, and checked on grouped accounts and in the catalog's RFC
        /// attribute.
        /// </summary>
        public const string Rfc = "EMP010101AB1";
        /// <summary>
        /// A GUID in "N" format is 32 hex digits with no hyphens, which gives a unique folder name
        /// for each test instance.
        /// </summary>
        private readonly string carpeta = Path.Combine(Path.GetTempPath(), "jalmeno-" + Guid.NewGuid().ToString("N"));

        // Accounts Bancos > Caja chica > Fondo, Proveedores, Ingresos, Gastos (inactive); a journal
        // entry in January, a deposit, a check and a journal entry in February, a deposit in March.
        public const string Compania = @"<QBCompany>
  <AccountRet><ListID>B</ListID><FullName>Bancos</FullName><Sublevel>0</Sublevel><AccountType>Bank</AccountType><AccountNumber>1020</AccountNumber><IsActive>true</IsActive><TimeCreated>2026-01-01T00:00:00</TimeCreated></AccountRet>
  <AccountRet><ListID>B1</ListID><FullName>Bancos:Caja chica</FullName><ParentRef><ListID>B</ListID></ParentRef><Sublevel>1</Sublevel><AccountType>Bank</AccountType><AccountNumber>1020-01</AccountNumber></AccountRet>
  <AccountRet><ListID>B11</ListID><FullName>Bancos:Caja chica:Fondo</FullName><ParentRef><ListID>B1</ListID></ParentRef><Sublevel>2</Sublevel><AccountType>Bank</AccountType><AccountNumber>1020-01-01</AccountNumber></AccountRet>
  <AccountRet><ListID>P</ListID><FullName>Proveedores</FullName><Sublevel>0</Sublevel><AccountType>AccountsPayable</AccountType><AccountNumber>2010</AccountNumber></AccountRet>
  <AccountRet><ListID>I</ListID><FullName>Ingresos</FullName><Sublevel>0</Sublevel><AccountType>Income</AccountType><AccountNumber>4010</AccountNumber></AccountRet>
  <AccountRet><ListID>G</ListID><FullName>Gastos</FullName><Sublevel>0</Sublevel><AccountType>Expense</AccountType><AccountNumber>6010</AccountNumber><IsActive>false</IsActive></AccountRet>
  <JournalEntryRet><TxnID>T1</TxnID><TxnDate>2026-01-05</TxnDate><RefNumber>D-1</RefNumber>
    <JournalDebitLine><AccountRef><ListID>B1</ListID><FullName>Bancos:Caja chica</FullName></AccountRef><Amount>1000.00</Amount></JournalDebitLine>
    <JournalCreditLine><AccountRef><ListID>I</ListID><FullName>Ingresos</FullName></AccountRef><Amount>1000.00</Amount></JournalCreditLine></JournalEntryRet>
  <DepositRet><TxnID>T2</TxnID><TxnDate>2026-02-03</TxnDate><DepositToAccountRef><ListID>B11</ListID><FullName>Bancos:Caja chica:Fondo</FullName></DepositToAccountRef><DepositTotal>500.00</DepositTotal>
    <DepositLineRet><EntityRef><ListID>C1</ListID><FullName>Cliente Uno</FullName></EntityRef><AccountRef><ListID>I</ListID><FullName>Ingresos</FullName></AccountRef><Memo>Venta</Memo><Amount>500.00</Amount></DepositLineRet></DepositRet>
  <CheckRet><TxnID>T3</TxnID><TxnDate>2026-02-10</TxnDate><AccountRef><ListID>B1</ListID><FullName>Bancos:Caja chica</FullName></AccountRef><PayeeEntityRef><ListID>V1</ListID><FullName>Proveedor Uno</FullName></PayeeEntityRef><RefNumber>101</RefNumber><Amount>200.00</Amount>
    <ExpenseLineRet><AccountRef><ListID>G</ListID><FullName>Gastos</FullName></AccountRef><Amount>200.00</Amount><Memo>Renta</Memo></ExpenseLineRet></CheckRet>
  <JournalEntryRet><TxnID>T4</TxnID><TxnDate>2026-02-20</TxnDate><RefNumber>D-2</RefNumber>
    <JournalDebitLine><AccountRef><ListID>G</ListID><FullName>Gastos</FullName></AccountRef><Amount>50.00</Amount></JournalDebitLine>
    <JournalCreditLine><AccountRef><ListID>B</ListID><FullName>Bancos</FullName></AccountRef><Amount>50.00</Amount></JournalCreditLine></JournalEntryRet>
  <DepositRet><TxnID>T5</TxnID><TxnDate>2026-03-01</TxnDate><DepositToAccountRef><ListID>B</ListID><FullName>Bancos</FullName></DepositToAccountRef><DepositTotal>999.00</DepositTotal>
    <DepositLineRet><AccountRef><ListID>I</ListID><FullName>Ingresos</FullName></AccountRef><Amount>999.00</Amount></DepositLineRet></DepositRet>
</QBCompany>";

        /// <summary>
        /// PolizasTests queries the month holding this day. Of the five transactions, only T2, T3
        /// and T4 fall in it.
        /// </summary>
        public static readonly DateTime Febrero = new DateTime(2026, 2, 1);

        /// <summary>
        /// The order matters: the folder must exist before the database path points into it, and
        /// the company is saved only after the path is set, so it lands in this test's database.
        /// </summary>
        public Escenario()
        {
            Directory.CreateDirectory(carpeta);
            SqlConnectionDB.DefaultPath = archivo("JalmeNo.db");
            escribirCompania(Compania);
            Session.Usuario = new Usuario() { UserName = "admin" };
            Session.EmpresaSeleccionada = new Empresa() { Rfc = Rfc, Nombre = "Empresa de prueba" };
            EmpresaController.getInstance().save(Session.EmpresaSeleccionada);
        }

        /// <summary>
        /// Only joins the name to the folder. Subfolders named in it are not created, which the
        /// failing report path in CuentasTests depends on.
        /// </summary>
        public string archivo(string nombre)
        {
            return Path.Combine(carpeta, nombre);
        }

        /// <summary>
        /// Public so a test can replace the company data. Each call overwrites the file and points
        /// the environment variable at it again.
        /// </summary>
        public void escribirCompania(string xml)
        {
            File.WriteAllText(archivo("compania.xml"), xml);
            Environment.SetEnvironmentVariable("QB_COMPANY_FILE", archivo("compania.xml"));
        }

        /// <summary>
        /// ClearAllPools closes pooled SQLite connections. Without it they can keep the database
        /// file open and make the recursive delete fail.
        /// </summary>
        public void Dispose()
        {
            Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
            Directory.Delete(carpeta, true);
        }
    }
}

namespace JalmeNo.ViewModel
{
    /// <summary>
    /// The program's CommandHandler (VMCfdisPeriodo.cs) needs WPF's CommandManager; this one runs
    /// the linked view models' commands without it.
    /// </summary>
    public class CommandHandler : ICommand
    {
        private readonly Action action;
        private readonly Func<bool> canExecute;

        public CommandHandler(Action action, Func<bool> canExecute)
        {
            this.action = action;
            this.canExecute = canExecute;
        }

        /// <summary>
        /// Subscriptions are dropped and the event is never raised, so nothing is told to query
        /// CanExecute again.
        /// </summary>
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return canExecute();
        }

        /// <summary>
        /// Runs the action without checking canExecute and ignores the parameter, as
        /// SaveCommand.Execute(null) in the tests uses it.
        /// </summary>
        public void Execute(object parameter)
        {
            action();
        }
    }
}
