using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Principal;
using System.ServiceProcess;
using System.Text;
using System.Xml;

using Caltavex.Backend.Server;
using Caltavex.Backend.Server.Authentication;
using Caltavex.Backend.Server.Cluster;
using Caltavex.Backend.Server.DB;
using Caltavex.Backend.Server.Domain;
using Caltavex.Backend.Server.Events;
using Caltavex.Backend.Server.Reporting;
using Caltavex.Common;
using Caltavex.Common.Authentication;
using Caltavex.Common.Cluster;
using Caltavex.Common.Events;
using Caltavex.Common.Policy;
using Caltavex.Common.Reporting;
using Caltavex.Common.Secrets;
using Caltavex.Protector.Admin.App.ManagementServer;
using Caltavex.Utils;
using Caltavex.Utils.Broadcast;
using Caltavex.Utils.Config;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.IIS;
using Caltavex.Utils.Trace;
using Caltavex.Utils.WinOS;
using Caltavex.Utils.Xml;

namespace Caltavex
{
  public class SPAdmin
  {
    /// <summary>
    /// Process exit codes returned from Main; any failure during dispatch, including an exception
    /// that escapes a handler, maps to FAIL.
    /// </summary>
    private abstract class ExitCodes
    {
      public const int FAIL = -1;
      public const int SUCCESS = 0;
    }

    /// <summary>
    /// Extra exit codes for /setsecret and /testsecret, which also return FAIL and SUCCESS through
    /// this type: 1 when the computer has no machine key secret, 2 when the given secret is already
    /// stored, 3 when the stored ones all differ (test only).
    /// </summary>
    private abstract class ComputerSecretExitCodes : ExitCodes
    {
      public const int NO_SECRETS = 1;
      public const int SECRET_EXISTS = 2;
      public const int SECRET_DIFFER = 3;
    }

    /// <summary>
    /// Canonical configuration table names; GetTableName_ maps user input onto these, and
    /// InitilizeTableMessages_ keys its broadcast names by them, so a new table needs an entry in
    /// both.
    /// </summary>
    private static class ConfigTables
    {
      public const string DB_ADMIN = "dbadmin";
      public const string POLICY_CONFIG = "policyconfig";
      public const string SCHEDULED_TASKS_STATE = "scheduledtasksstate";
      public const string SERVER_CONFIG = "serverconfig";
    }

    /// <summary>
    /// Columns of the policies table used by the policy get and set queries; BODY and METADATA are
    /// the two fields that /updatepolicybody and /updatepolicymd select.
    /// </summary>
    private static class PoliciesColumns
    {
      public const string ID = "Id";
      public const string METADATA = "Metadata";
      public const string BODY = "Body";
      public const string ARCHIVED = "Archived";
    }

    /// <summary>
    /// Columns of the definitionitems table read and updated by RepairDefItemCorruption_.
    /// </summary>
    private static class DefItemsColumns
    {
      public const string ID = "Id";
      public const string DEF_ID = "DefId";
      public const string REVISION = "Revision";
      public const string LAST = "Last";
    }

    /// <summary>
    /// Characters that CheckPasswordCharacters_ rejects in a new password; the list must stay in
    /// step with the text of WRONG_PASSWORD_CHARACTERS.
    /// </summary>
    private static readonly char[] SPECIAL_CHARS = new char[] { '&', '^', '>', '<', '|' };
    private const string WRONG_ARGUMENTS_NUM = "Wrong number of arguments, displaying help.";
    private const string WRONG_COMMAND_NAME = "Wrong command name, displaying help.";
    private const string WRONG_OPTION_NAME = "Wrong option name, displaying help.";
    /// <summary>
    /// Format strings: {0} is the value name and {1} the table; in VALUE_WAS_SET, {2} is the new
    /// value or a description of it.
    /// </summary>
    private const string CANNOT_FIND_VALUE = "The value {0} cannot be found in table {1}";
    private const string VALUE_WAS_SET = "The value {0} in the table {1} was set to {2}";
    private const string WRONG_PASSWORD_CHARACTERS = "The new password cannot contain the following characters:  & ^ < > | \n Please use any other characters.";
    /// <summary>
    /// Passed as the name argument to ClusterBroadcastDataSource whenever a configuration change is
    /// announced.
    /// </summary>
    private const string SERVER_NAME_NOT_IN_CLUSTER = "SPAdmin.NotAServer.NotInCluster";
    /// <summary>
    /// Compared with the string form of the version that the IIS provider reports in RecycleIIS_.
    /// </summary>
    private const string IIS_VER_6 = "IIS_6_0";

    private const string LEGAL_PREFIX_ONE = "-"; //First legal prefix 
    private const string LEGAL_PREFIX_TWO = "/"; //Second legal prefix
    private const string LEGAL_PREFIX_THREE = "\\"; //Third legal prefix

    //legal arguments
    private const string SILENT_ARGUMENT = "silent";
    /// <summary>
    /// Read by SetIsShowError_ from any argument position, not only from the command slot.
    /// </summary>
    private const string SHOW_ERROR_ARGUMENT = "debug";
    /// <summary>
    /// Commands from here on only count when they are args[0] in Main.
    /// </summary>
    private const string RESTART_ARGUMENT = "restart";
    private const string START_ARGUMENT = "start";
    private const string STOP_ARGUMENT = "stop";

    private const string HELP_ARGUMENT = "help";
    /// <summary>
    /// Both spellings select DisplayHiddenHelp_, which lists the commands that DisplayHelp_ leaves
    /// out.
    /// </summary>
    private const string HIDDEN_HELP_ARGUMENT = "confighelp";
    private const string HIDDEN_HELP_ARGUMENT2 = "hiddenhelp";

    private const string RECYCLE_IIS_ARGUMENT = "recycleiis";
    private const string UPDATE_CONFIG_ARGUMENT = "updateconfig";

    private const string ADD_REPORT_ARGUMENT = "addreport";
    private const string CHECK_STATUS_ARGUMENT = "checkstatus";
    private const string RESET_STATUS_ARGUMENT = "resetstatus";
    private const string SET_SECRET_ARGUMENT = "setsecret";
    private const string TEST_SECRET_ARGUMENT = "testsecret";
    private const string COPY_SECRETS_ARGUMENT = "copysecrets";
    private const string DB_INFO_VIEW = "dbinfoview";

    private const string UPDATE_POLICY_BODY_ARGUMENT = "updatepolicybody";
    private const string UPDATE_POLICY_MD_ARGUMENT = "updatepolicymd";
    /// <summary>
    /// Exact, case-sensitive policy name that GetValidPolicyNo_ maps to the default agent policy
    /// id; UpdateConfig_ turns it away as a value name.
    /// </summary>
    private const string LEGACY_BASE_POLICY_ARGUMENT = "defaultagentpolicy";

    private const string REPAIR_DEF_CORRUPTION = "repairdefs";

    private const string CREATE_BACKUP_FILE = "createbackupfile";

    /// <summary>
    /// Passed unchanged to ClusterNodeDataSource when the maintenance manager for /createbackupfile
    /// is built.
    /// </summary>
    private const uint DEFAULT_CLUSTER_ACTIVE = 5;
    /// <summary>
    /// Sub-options of /updateconfig and the policy commands, matched with the same prefix rules as
    /// commands.
    /// </summary>
    private const string GET_VAL = "getval";
    private const string SET_VAL = "setval";
    private const string GET_FILE = "getfile";
    private const string SET_FILE = "setfile";
    private const string SET_XML_FILE = "setxmlfile";

    /// <summary>
    /// /dbitemnames and /tablenames list what /updateconfig can reach; /configtable names the
    /// target table.
    /// </summary>
    private const string GET_DB_ITEM_NAMES = "dbitemnames";
    private const string GET_DB_ITEM_TABLES = "tablenames";
    private const string CONFIG_TABLE = "configtable";

    /// <summary>
    /// Maps each ConfigTables name to the broadcast message sent after that table is written. Main
    /// fills it before any command runs, and RegisterConfigUpdateMessage_ throws
    /// KeyNotFoundException for any name not in it.
    /// </summary>
    private static Dictionary<string, string> tableMessages_;
    /// <summary>
    /// Set by SetIsSilent_; when true, WriteToConsole_ prints nothing but still traces.
    /// </summary>
    private static bool isSilent_ = false;

    /// <summary>
    /// Set by SetIsShowError_; when true, WriteError_ also prints to the console.
    /// </summary>
    private static bool isShowError_ = false;

    /// <summary>
    /// The service name handed to the service helpers, while LOCAL_SERVICE_EXE_ is the process name
    /// given to Process.GetProcessesByName, which takes the name without ".exe".
    /// </summary>
    private const string LOCAL_SERVICE_NAME_ = "Caltavex.LocalService";
    private const string LOCAL_SERVICE_EXE_ = "SPLocalService";

    /// <summary>
    /// Created by InitTracer_ as Main's first step; WriteToConsole_ and WriteError_ check it for
    /// null, but most handlers call it directly.
    /// </summary>
    private static Tracer tracer_;

    /// <summary>
    /// Returns FAIL for a caller without rights, missing or wrong arguments, or an exception that
    /// escapes a handler. /setsecret and /testsecret return their own codes. Every other command
    /// that comes back normally returns SUCCESS, even when the handler only printed an error and
    /// returned.
    /// </summary>
    public static int Main(string[] args)
    {
      InitTracer_();

      tracer_.Info(">>> SPAdmin started");
      // Only the first argument is traced here; later arguments such as passwords or recovery
      // codes are not logged by this line.
      tracer_.Info("command line args: " + (args.Length > 0 ? args[0] : string.Empty));
      // Admin Check
      AppDomain.CurrentDomain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);
      WindowsIdentity identity = WindowsIdentity.GetCurrent();

      tracer_.Info("current user: " + identity.Name);
      // A system account passes without a role check; anyone else must be in the local
      // Administrators role. This message is printed before SetIsSilent_ runs, so /silent cannot
      // hide it.
      if (!identity.IsSystem && !(new WindowsPrincipal(identity)).IsInRole(WindowsBuiltInRole.Administrator))
      {
        WriteToConsole_("Only administrators are allowed to use SPAdmin.exe");
        return (int)ExitCodes.FAIL;
      }
      try
      {
        // Set up inside the try so that a failure is reported by the catch below and the tracer is
        // still shut down in finally.
        InitilizeTableMessages_();
        // The flags are read from every argument before any output that should honour them; a lone
        // "/silent" still lands in the wrong-command branch, because only args[0] names the
        // command.
        SetIsSilent_(args);
        SetIsShowError_(args);
        WriteToConsole_(string.Empty);
        WriteToConsole_("SP Server Administration Utility. Version " + Assembly.GetExecutingAssembly().
                        GetName().Version);
        WriteToConsole_(string.Empty);
        if (args.Length == 0)
        {
          WriteToConsole_(WRONG_ARGUMENTS_NUM);
          DisplayHelp_();
          return (int)ExitCodes.FAIL;
        }

        if (CheckIsArgument_(args[0],RESTART_ARGUMENT))
        {
          RestartServer_();
        }
        else if (CheckIsArgument_(args[0],DB_INFO_VIEW))
        {
          // Needs the dbinfo file path and one Key=Value pair, for example "/dbinfoview
          // C:\bin\dbinfo.xml port=1433"; extra arguments are ignored.
          if (args.Length > 2)
          {
            if (!File.Exists(args[1]))
            {
              WriteToConsole_("Could not find the file " + args[1]);
              return (int)ExitCodes.FAIL;
            }
            ChangeDbInfo_(args[1], args[2]);
          }
          else
          {
            WriteToConsole_(WRONG_ARGUMENTS_NUM);
            DisplayHelp_();
            return (int)ExitCodes.FAIL;
          }
        }
        else if (CheckIsArgument_(args[0],START_ARGUMENT))
        {
          StartLocalService_();
        }
        else if (CheckIsArgument_(args[0],STOP_ARGUMENT))
        {
          StopLocalService_();
        }
        else if (CheckIsArgument_(args[0],HELP_ARGUMENT))
        {
          DisplayHelp_();
        }
        else if (CheckIsArgument_(args[0],HIDDEN_HELP_ARGUMENT) ||
                 CheckIsArgument_(args[0],HIDDEN_HELP_ARGUMENT2))
        {
          DisplayHiddenHelp_();
        }
        else if (CheckIsArgument_(args[0],RECYCLE_IIS_ARGUMENT))
        {
          RecycleIIS_();
        }
        else if (CheckIsArgument_(args[0],UPDATE_CONFIG_ARGUMENT))
        {
          UpdateConfig_(args);
        }
        else if (CheckIsArgument_(args[0],ADD_REPORT_ARGUMENT))
        {
          // Expects the assembly, the built-in report file and the generator data file, in that
          // order; AddReport_ checks that all three exist.
          if (args.Length < 4)
          {
            WriteToConsole_(WRONG_ARGUMENTS_NUM);
            DisplayHelp_();
            return (int)ExitCodes.FAIL;
          }
          AddReport_(args[1], args[2], args[3]);
        }
        else if (CheckIsArgument_(args[0],CHECK_STATUS_ARGUMENT))
        {
          if (args.Length < 3)
          {
            WriteToConsole_(WRONG_ARGUMENTS_NUM);
            DisplayHelp_();
            return (int)ExitCodes.FAIL;
          }
          // The type word is compared case-insensitively, so "USER" and "Client" both work.
          if (args[1].ToLower() == "user")
          {
            CheckAuthenticationStatus_(args[2], AuthenticatorType.User);
          }
          else if (args[1].ToLower() == "client")
          {
            CheckAuthenticationStatus_(args[2], AuthenticatorType.Client);
          }
          else
          {
            WriteToConsole_(WRONG_ARGUMENTS_NUM);
            DisplayHelp_();
            return (int)ExitCodes.FAIL;
          }
        }
        else if (CheckIsArgument_(args[0],RESET_STATUS_ARGUMENT))
        {
          // Takes three or four arguments: the type, the computer name or SID, and an optional
          // event message.
          if (args.Length < 3 || args.Length > 4)
          {
            WriteToConsole_(WRONG_ARGUMENTS_NUM);
            DisplayHelp_();
            return (int)ExitCodes.FAIL;
          }
          // With an empty message, ResetAuthenticationStaus_ writes a default event detail that
          // names the object.
          string userMessage = args.Length == 4 ? args[3] : string.Empty;
          if (args[1].ToLower() == "user")
          {
            ResetAuthenticationStaus_(args[2], AuthenticatorType.User, userMessage);
          }
          else if (args[1].ToLower() == "client")
          {
            ResetAuthenticationStaus_(args[2], AuthenticatorType.Client, userMessage);
          }
          else
          {
            WriteToConsole_("Wrong usage! Please specify 'User' or 'Client'.");
            return (int)ExitCodes.FAIL;
          }
        }
        else if (CheckIsArgument_(args[0],SET_SECRET_ARGUMENT))
        {
          // The code is reversed byte-wise unless the fourth argument is "noreverse" in any case;
          // any other fourth argument is rejected.
          if (args.Length < 3 || args.Length > 4)
          {
            WriteToConsole_(WRONG_ARGUMENTS_NUM);
            return (int)ExitCodes.FAIL;
          }

          string computerName = args[1];
          string recoveryCode = args[2];
          if (args.Length == 4)
          {
            if (string.Compare("noreverse", args[3], true) != 0)
            {
              WriteToConsole_("Wrong usage! Please specify 'noreverse' in the last parameter");
              return (int)ExitCodes.FAIL;
            }
          }
          else
          {
            // For example, "0A1B2C" becomes the hex of bytes 2C 1B 0A before it is decrypted.
            recoveryCode = ReverseRecoveryCode_(recoveryCode);
          }
          // The secret handler's code is passed straight through as the process exit code.
          return AddComputerSecret_(computerName, recoveryCode);
        }
        else if (CheckIsArgument_(args[0],TEST_SECRET_ARGUMENT))
        {
          if (args.Length < 3 || args.Length > 4)
          {
            WriteToConsole_(WRONG_ARGUMENTS_NUM);
            return (int)ExitCodes.FAIL;
          }

          string computerName = args[1];
          string recoveryCode = args[2];
          if (args.Length == 4)
          {
            if (string.Compare("noreverse", args[3], true) != 0)
            {
              WriteToConsole_("Wrong usage! Please specify 'noreverse' in the last parameter");
              return (int)ExitCodes.FAIL;
            }
          }
          else
          {
            recoveryCode = ReverseRecoveryCode_(recoveryCode);
          }
          return TestComputerSecret_(computerName, recoveryCode);
        }
        else if (CheckIsArgument_(args[0],COPY_SECRETS_ARGUMENT))
        {
          // Needs exactly a source computer name and a target computer name.
          if (args.Length != 3)
          {
            WriteToConsole_(WRONG_ARGUMENTS_NUM);
            return (int)ExitCodes.FAIL;
          }
          string source = args[1];
          string target = args[2];
          CopySecrets_(source, target);
        }
        else if (CheckIsArgument_(args[0],UPDATE_POLICY_BODY_ARGUMENT))
        {
          UpdatePolicy_(PoliciesColumns.BODY, args);
        }
        else if (CheckIsArgument_(args[0],UPDATE_POLICY_MD_ARGUMENT))
        {
          UpdatePolicy_(PoliciesColumns.METADATA, args);
        }
        else if (CheckIsArgument_(args[0],REPAIR_DEF_CORRUPTION))
        {
          RepairDefItemCorruption_();
        }
        else if (CheckIsArgument_(args[0],CREATE_BACKUP_FILE))
        {
          // Both parameters are Key=Value pairs, and only the text after the first '=' is used, so
          // the key itself is not checked.
          if (args.Length != 3)
          {
            WriteToConsole_(WRONG_ARGUMENTS_NUM);
            return (int)ExitCodes.FAIL;
          }
          //Param 1: backup file path 
          string fileName = GetParm_(args[1]);
          //Param 2: password
          string password = GetParm_(args[2]);
          //Getting DbInfo
          DBInfo dbInfo = CreateDBInfo_();
          //If we failed to read dbinfo writing error message and exit here
          if (dbInfo == null)
          {
            // CreateDBInfo_ has already printed why dbinfo.xml could not be read.
            return (int)ExitCodes.FAIL;
          }

          //checking dir provided
          if (!Directory.Exists(Path.GetDirectoryName(fileName)))
          {
            // The two-argument overload formats the directory into {0}.
            WriteToConsole_("Could not find the directory {0}", Path.GetDirectoryName(fileName));
            return (int)ExitCodes.FAIL;
          }
          //adding filename extension if missing
          if (Path.GetExtension(fileName).ToLower() != ".syb")
          {
            // For example, "path=C:\backup\cfg" yields C:\backup\cfg.syb; the check lowercases the
            // extension, so an existing ".SYB" is kept as it is.
            fileName = fileName + ".syb";
          }
          //Calling Create Backup File
          CreateBackupFile_(fileName, password, dbInfo);
          //Writing success message
          WriteToConsole_("Backup system configuration file created successfully at - {0}", fileName);
        }
        else
        {
          WriteToConsole_(WRONG_COMMAND_NAME);
          DisplayHelp_();
          return (int)ExitCodes.FAIL;
        }
      }
        //exception catch all the way down
      catch(Exception we)
      {
        // The full exception text reaches the console only with /debug, and always goes to the
        // trace log.
        WriteError_("Unhandled exception - \r\n" + we);
        return (int)ExitCodes.FAIL;
      }
      finally
      {
        // Runs on every path out of the try, including the early FAIL returns; returns made before
        // the try, such as the administrator check, skip it.
        TracerFactory.Shutdown();
      }

      return (int)ExitCodes.SUCCESS;
    } // end Main


    #region ## ReverseRecoveryCode_ ##

    /// <summary>
    /// Returns everything after the first '=', so "password=a=b" gives "a=b". Without an '=' it
    /// prints the usage line and returns an empty string, which the caller then uses as the value.
    /// </summary>
    private static string GetParm_(string arg)
    {
      int index = arg.IndexOf('=');

      if (index == -1)
      {
        WriteToConsole_("Proper use of this option is Key=NewValue");
        return string.Empty;
      }
      else
        return arg.Substring(index + 1);
    }

    /// <summary>
    /// Decodes the hex string, reverses the byte order and encodes it again, so bytes 01 02 03
    /// become 03 02 01. AddComputerSecret_ and TestComputerSecret_ decrypt the result.
    /// </summary>
    private static string ReverseRecoveryCode_(string recoveryCode)
    {
      byte[] bytes = HexEncoding.GetBytes(recoveryCode);
      Array.Reverse(bytes);
      return HexEncoding.ToString(bytes);
    }

    #endregion ## ReverseRecoveryCode_ ##

    #region ## CopySecrets_ ##

    /// <summary>
    /// Resolves both computer names to IDs, and stops before touching any secret if either name is
    /// unknown or the lookup throws. It then reads the four machine-specific disk encryption secret
    /// kinds bound to the source and inserts each one for the target. Failures print a message and
    /// return instead of throwing, so Main still exits with SUCCESS.
    /// </summary>
    private static void CopySecrets_(string sourceComputer, string targetComputer)
    {
      // The serverconfig configuration stays open for the whole copy, because the secret data
      // source is built from it.
      using (IConfiguration dbConfig = CreateDBConfig_("serverconfig"))
      {
        uint sourceComputerId = 0;
        uint targetComputerId = 0;
        using (IDBManagerFactory dbManagerFactory = GetDBManagerFactory_())
        using (DBDomainManagerDataSource domainManagerDataSource = new DBDomainManagerDataSource(tracer_, dbManagerFactory))
        {
          #region 1. Get Computer IDs

          // Only the return value of GetInfoForComputer is used; these out values are discarded.
          string tmp1, tmp2, tmp4, tmp5, tmp6;
          uint tmp3;
          bool tmp7;

          // Get source computer ID
          try
          {
            uint statusCode = domainManagerDataSource.GetInfoForComputer(sourceComputer, out tmp1, out tmp2, out tmp3, out tmp4, out tmp5, out tmp6, out tmp7);
            // A return of 0 means the name is unknown; any other value is taken as the computer's
            // ID.
            if (statusCode == 0)
            {
              WriteToConsole_(string.Format("The specified computer name '{0}' was not found in this server database", sourceComputer));
              return;
            }
            else
            {
              sourceComputerId = statusCode;
            }
          }
          catch (Exception e)
          {
            WriteToConsole_(string.Format("Copy secrets failed because SPAdmin was unable to find the computer {0} in the server database.", sourceComputer));
            tracer_.Error(e, "An error happened while trying to find the computer {0} in the server database", sourceComputer);
            return;
          }

          // Get target computer ID
          try
          {
            uint statusCode = domainManagerDataSource.GetInfoForComputer(targetComputer, out tmp1, out tmp2, out tmp3, out tmp4, out tmp5, out tmp6, out tmp7);
            if (statusCode == 0)
            {
              WriteToConsole_(string.Format("The specified computer name '{0}' was not found in this server database", targetComputer));
              return;
            }
            else
            {
              targetComputerId = statusCode;
            }
          }
          catch (Exception e)
          {
            WriteToConsole_(string.Format("Copy secrets failed because SPAdmin was unable to find the computer '{0}' in the server database.", targetComputer));
            tracer_.Error(e, "An error happened while trying to find the computer '{0}' in the server database", targetComputer);
            return;
          }

          #endregion 1. Get Computer IDs
        }

        #region 2. Copy Secrets

        try
        {
          using (ISecretDS secretDataSource = ServerUtils.GenerateSecretDataSource(tracer_, dbConfig))
          {
            // Only these four secret kinds are copied; other secrets bound to the source are left
            // alone.
            string[] idsForComputerSpecificSecret = new string[]{
                 SecretIds.HDEncryptionMachineKey,
                 SecretIds.HDEncryptionOTA,
                 SecretIds.HDEncryptionResetKey,
                 SecretIds.HDEncryptionDataRecovery
              };
            List<Secret> allSecrets = new List<Secret>();
            foreach (string secretId in idsForComputerSpecificSecret)
            {
              // The uint ID is cast to int because the secret calls take an int entity ID.
              allSecrets.AddRange(secretDataSource.GetSecrets(secretId, (int)sourceComputerId, BoundEntityType.Computer));
            }
            // Nothing is written when the source has none of these secrets.
            if (allSecrets.Count == 0)
            {
              WriteToConsole_(string.Format("No secrets are associated with the computer '{0}' in the server database.", sourceComputer));
              return;
            }

            foreach (Secret s in allSecrets)
            {
              // Each secret keeps its own id, data and entity type, and only the bound computer
              // changes. Every secret is a separate insert call, so if one throws, the ones before
              // it have already been handed to the data source.
              secretDataSource.InsertSecret(s.SecretId, s.SecretData, (int)targetComputerId, s.EntityType, true);
            }
            WriteToConsole_(string.Format("All of the secrets that are associated with '{0}' are now associated with '{1}' too.", sourceComputer, targetComputer));
          }
        }
        catch (Exception e)
        {
          WriteToConsole_(string.Format("Unable to copy the secrets of '{0}' to '{1}' due to the following error:\n{2}", sourceComputer, targetComputer, e));
          tracer_.Error(e, "An error happened while to trying to copy the secrets of '{0}' to '{1}'", sourceComputer, targetComputer);
          return;
        }

        #endregion 2. Copy Secrets
      }
    }

    #endregion ## CopySecrets_ ##

    #region ## AddComputerSecret_ ##

    /// <summary>
    /// Looks up the computer ID, RSA-decrypts the hex recovery code with the key stored as
    /// eventsRsaConfig, and compares the Base64 form of the result with each stored machine key
    /// secret. A match returns SECRET_EXISTS and writes nothing. Otherwise the secret is inserted,
    /// and the result is NO_SECRETS if the computer had none before, or SUCCESS if it had others.
    /// Any lookup, decryption or database error returns FAIL.
    /// </summary>
    private static int AddComputerSecret_(string computerName, string recoveryCode)
    {
      using (IConfiguration dbConfig = CreateDBConfig_("serverconfig"))
      {
        uint computerId;
        using (IDBManagerFactory dbManagerFactory = GetDBManagerFactory_())
        using (DBDomainManagerDataSource domainManagerDataSource = new DBDomainManagerDataSource(tracer_, dbManagerFactory))
        {
          // Get source computer ID
          try
          {
            string tmp1, tmp2, tmp4, tmp5, tmp6;
            uint tmp3;
            bool tmp7;
            uint statusCode = domainManagerDataSource.GetInfoForComputer(computerName, out tmp1, out tmp2, out tmp3, out tmp4, out tmp5, out tmp6, out tmp7);
            if (statusCode == 0)
            {
              WriteToConsole_(string.Format("The specified computer name '{0}' was not found in this server database", computerName));
              return (int)ExitCodes.FAIL;
            }
            else
            {
              computerId = statusCode;
            }
          }
          catch (Exception e)
          {
            WriteToConsole_(string.Format("Copy secrets failed because SPAdmin was unable to find the computer '{0}' in the server database.", computerName));
            tracer_.Error(e, "An error happened while trying to find the computer '{0}' in the server database", computerName);
            return (int)ExitCodes.FAIL;
          }
        }

        // Becomes NO_SECRETS below when the computer has no machine key yet; the insert still
        // happens in that case.
        int statusCode2 = (int)ExitCodes.SUCCESS;
        #region Add Secret

        try
        {
          // Holds an RSA key in the XML form that FromXmlString reads; Decrypt needs the private
          // part of that key to be present.
          string payload = (string)dbConfig["eventsRsaConfig"];

          using (ISecretDS secretDataSource = ServerUtils.GenerateSecretDataSource(tracer_, dbConfig))
          using (RSACryptoServiceProvider rsaProvider = new RSACryptoServiceProvider())
          {
            rsaProvider.FromXmlString(payload);
            // False selects PKCS#1 v1.5 padding rather than OAEP. The decrypted bytes are
            // Base64-encoded so they can be compared as text with SecretData.
            string decrypted = System.Convert.ToBase64String(rsaProvider.Decrypt(HexEncoding.GetBytes(recoveryCode), false));

            ICollection<Secret> secrets = secretDataSource.GetSecrets(SecretIds.HDEncryptionMachineKey, (int)computerId, BoundEntityType.Computer);
            if (secrets.Count == 0)
            {
              statusCode2 = (int)ComputerSecretExitCodes.NO_SECRETS;
            }

            // Plain string equality, so a stored value matches only if it is the Base64 of exactly
            // the same bytes.
            foreach (Secret s in secrets)
            {
              if (s.SecretData == decrypted)
              {
                WriteToConsole_(string.Format("The specified secret already exists for computer '{0}', doing nothing.", computerName));
                return (int)ComputerSecretExitCodes.SECRET_EXISTS;
              }
            }

            // Reached both when no secrets existed and when none matched; statusCode2 tells the
            // two cases apart.
            secretDataSource.InsertSecret(SecretIds.HDEncryptionMachineKey, decrypted, (int)computerId, BoundEntityType.Computer, true);
            WriteToConsole_(string.Format("The specified secret was successfully associated with the computer '{0}'.", computerName));
          }
        }
        catch (Exception e)
        {
          WriteToConsole_(string.Format("Unable to associate the specified secret with '{0}' due to the following error:\n{1}", computerName, e));
          tracer_.Error(e, "An error happened while to trying to associate the specified secret with '{0}'", computerName);
          return (int)ExitCodes.FAIL;
        }

        #endregion  ## Add Secret ##

        return statusCode2;
      }
    }

    #endregion ## AddComputerSecret_ ##

    #region ## TestComputerSecret_ ##

    /// <summary>
    /// Does the same lookup and decryption as AddComputerSecret_ but never writes. It returns
    /// NO_SECRETS when the computer has no machine key secret, SECRET_EXISTS when one equals the
    /// decrypted code and SECRET_DIFFER otherwise. Any lookup, decryption or database error returns
    /// FAIL.
    /// </summary>
    private static int TestComputerSecret_(string computerName, string recoveryCode)
    {
      using (IConfiguration dbConfig = CreateDBConfig_("serverconfig"))
      {
        uint computerId;
        using (IDBManagerFactory dbManagerFactory = GetDBManagerFactory_())
        using (DBDomainManagerDataSource domainManagerDataSource = new DBDomainManagerDataSource(tracer_, dbManagerFactory))
        {
          // Get source computer ID
          try
          {
            string tmp1, tmp2, tmp4, tmp5, tmp6;
            uint tmp3;
            bool tmp7;
            uint statusCode = domainManagerDataSource.GetInfoForComputer(computerName, out tmp1, out tmp2, out tmp3, out tmp4, out tmp5, out tmp6, out tmp7);
            if (statusCode == 0)
            {
              WriteToConsole_(string.Format("The specified computer name '{0}' was not found in this server database", computerName));
              return (int)ExitCodes.FAIL;
            }
            else
            {
              computerId = statusCode;
            }
          }
          catch (Exception e)
          {
            WriteToConsole_(string.Format("Copy secrets failed because SPAdmin was unable to find the computer '{0}' in the server database.", computerName));
            tracer_.Error(e, "An error happened while trying to find the computer '{0}' in the server database", computerName);
            return (int)ExitCodes.FAIL;
          }
        }

        try
        {
          string payload = (string)dbConfig["eventsRsaConfig"];

          using (ISecretDS secretDataSource = ServerUtils.GenerateSecretDataSource(tracer_, dbConfig))
          using (RSACryptoServiceProvider rsaProvider = new RSACryptoServiceProvider())
          {
            rsaProvider.FromXmlString(payload);
            string decrypted = System.Convert.ToBase64String(rsaProvider.Decrypt(HexEncoding.GetBytes(recoveryCode), false));

            ICollection<Secret> secrets = secretDataSource.GetSecrets(SecretIds.HDEncryptionMachineKey, (int)computerId, BoundEntityType.Computer);
            if (secrets.Count == 0)
            {
              WriteToConsole_(string.Format("No secrets where found for computer '{0}'.", computerName));
              return (int)ComputerSecretExitCodes.NO_SECRETS;
            }

            foreach (Secret s in secrets)
            {
              if (s.SecretData == decrypted)
              {
                WriteToConsole_(string.Format("The specified secret matches computer '{0}'.", computerName));
                return (int)ComputerSecretExitCodes.SECRET_EXISTS;
              }
            }
            WriteToConsole_(string.Format("The specified secret is different than what's in computer '{0}'.", computerName));
            return (int)ComputerSecretExitCodes.SECRET_DIFFER;
          }
        }
        catch (Exception e)
        {
          WriteToConsole_(string.Format("Failed to compare the specified secret with '{0}' due to the following error:\n{1}", computerName, e));
          tracer_.Error(e, "An error happened while to trying to compare the specified secret with '{0}'", computerName);
          return (int)ExitCodes.FAIL;
        }
      }
    }

    #endregion ## TestComputerSecret_ ##

    #region ## ResetAuthenticationStatus_ ##

    /// <summary>
    /// Handles clients only; for a user it prints a notice and returns. For a client it removes the
    /// blocked authentication records, resets the client name and unserves the client by host name,
    /// then logs a ClientResetStatusSucceeded event unless the server event policy maps that event
    /// to Skip. An exception prints the error and returns before the success line; nothing is
    /// rethrown.
    /// </summary>
    private static void ResetAuthenticationStaus_(string objectId, AuthenticatorType type, string userMessage)
    {
      if (AuthenticatorType.User == type)
      {
        WriteToConsole_("Reset Status for users is not supported in this version.");
        return;
      }

      // The data source calls take arrays, so the single name from the command line is wrapped in
      // one.
      string[] ids = new string[] { objectId };
      using (IDBManagerFactory dbManagerFactory = GetDBManagerFactory_())
      using (IConfiguration dbConfig = CreateDBConfig_(ConfigTables.SERVER_CONFIG))
      {
        try
        {
          DBAuthenticationDataSource authenticationDataSource = GetAuthenticationDataSource_(type, dbManagerFactory , dbConfig);
          authenticationDataSource.RemoveBlockedAuthentications(ids);

          DBDomainManagerDataSource domainManagerDataSource = GetDomainManagerDS_(dbManagerFactory);
          domainManagerDataSource.ResetClientNames(ids);
          domainManagerDataSource.UnserveClientsByHostNames(ids, new uint[0]);

          EventPolicy serverEventPolicy = GetServerEventPolicy_(dbConfig);
          // The policy's action decides whether any event is written, and the same action is
          // stored in the event that is written.
          EventActions action = serverEventPolicy.GetAction(Event.Ids.ClientResetStatusSucceeded);
          if (EventActions.Skip != action)
          {
            DBEventWriterDataSource eventDataSource = GetEventDS_(dbManagerFactory);

            // With a message such as "moved", the details are the fixed prefix followed by
            // "moved"; without a message, they name the object that was reset.
            string details = "SPAdmin: " + userMessage;
            if (string.IsNullOrEmpty(userMessage))
            {
              details = string.Format("SPAdmin: Client Status was reset for: {0} ", objectId);
            }

            // The event source is the full name of the machine that runs this tool.
            ServerEventSource eventSource = new ServerEventSource(EnvironmentUtils.GetFullComputerName());
            Event eventToLog = new Event(Event.Ids.ClientResetStatusSucceeded, action, Event.Scopes.Global, string.Empty);
            eventToLog[Event.Attributes.Details] = details;

            eventDataSource.WriteEvent(eventSource, eventToLog);
          
          }
          
        }
        catch (Exception e)
        {
          WriteToConsole_(string.Format("Reset authentication status of: {0} failed due to the following error: {1}", objectId, e));
          return;
        }
      }

      WriteToConsole_(string.Format("Successfully reset authentication status of {0} to Not Registered. Please restart the server!\n",objectId));
    }

    /// <summary>
    /// Parses the serverEventPolicy XML from the given configuration; Log is the action passed to
    /// the EventPolicy constructor along with the document root.
    /// </summary>
    private static EventPolicy GetServerEventPolicy_(IConfiguration dbConfig)
    {
      string policyXml = (string)dbConfig["serverEventPolicy"];
      XmlDocument eventPolicyDocument = XmlUtils.LoadXml(policyXml, false);
      return new EventPolicy(EventActions.Log, eventPolicyDocument.DocumentElement);
    }

    /// <summary>
    /// Builds an event writer over the caller's factory, using the datasource settings from server
    /// configuration.
    /// </summary>
    private static DBEventWriterDataSource GetEventDS_(IDBManagerFactory dbManagerFactory)
    {
      return new DBEventWriterDataSource(tracer_
                                               , dbManagerFactory
                                               , ServerConfigurationUtils.GetDatasourceConfig());
    }

    #endregion ## ResetAuthenticationStatus_ ##

    #region ## CheckAuthenticationStatus_ ##

    /// <summary>
    /// Prints one of three states: Not Registered when no authenticator exists for the ID, Blocked,
    /// or Registered together with the stored token. Exceptions are not caught here and reach
    /// Main's catch-all.
    /// </summary>
    private static void CheckAuthenticationStatus_(string objectId, AuthenticatorType type)
    {
      using (IDBManagerFactory dbManagerFactory = GetDBManagerFactory_())
      using (IConfiguration dbConfig = CreateDBConfig_(ConfigTables.SERVER_CONFIG))
      {
        IAuthenticationDataSource authenticationDataSource = GetAuthenticationDataSource_(type, dbManagerFactory, dbConfig);
        IAuthenticator authenticator = authenticationDataSource.GetAuthenticator(objectId);
        if (null == authenticator)
        {
          WriteToConsole_("ID   : " + objectId + " \nStatus: Not Registered \n");
          return;
        }
        if (authenticator.IsBlocked())
        {
          WriteToConsole_("ID   : " + authenticator.ID + " \nStatus: Blocked \n");
        }
        else
        {
          WriteToConsole_("ID   : " + authenticator.ID + " \nStatus: Registered \nToken : " + authenticator.Token +
                          " \n");
        }
      }
    }

    /// <summary>
    /// Reads AuthenticationSymKey from the given configuration and hands it to the data source, so
    /// both user and client lookups need that item in serverconfig.
    /// </summary>
    private static DBAuthenticationDataSource GetAuthenticationDataSource_(AuthenticatorType type,
                                                                           IDBManagerFactory dbManagerFactory,
                                                                           IConfiguration dbConfig)
    {
      string authenticationSymKey = (string)dbConfig["AuthenticationSymKey"];
      return new DBAuthenticationDataSource(tracer_,
                                                                      dbManagerFactory,
                                                                      authenticationSymKey,
                                                                      type);
    }

    /// <summary>
    /// Reuses the caller's factory instead of creating a new one.
    /// </summary>
    private static DBDomainManagerDataSource GetDomainManagerDS_(IDBManagerFactory dbManagerFactory)
    {
      return new DBDomainManagerDataSource(tracer_, dbManagerFactory);
    }

    #endregion ## CheckAuthenticationStatus_ ##

    #region ## AddReport_ ##

    /// <summary>
    /// Stops the local service, copies the report assembly into the server bin directory, registers
    /// its generator in serverconfig, inserts the built-in reports, restarts IIS and starts the
    /// service again. dbinfo.xml and all three input files are checked before anything is stopped,
    /// so a missing file leaves the server untouched. Errors from stopping and starting are
    /// swallowed, while copy, generator and report errors propagate to Main.
    /// </summary>
    private static void AddReport_(string dllLocation, string builtInReportLocation, string generatorDataLocation)
    {
      string binDir = ManagementServerConstants.BinDirectory;

      DBInfo dbInfo = CreateDBInfo_();
      if (dbInfo == null)
      {
        return;
      }
      // checking files exist
      if (File.Exists(dllLocation) == false)
      {
        WriteToConsole_(string.Format("The assembly file {0} could not be found.", dllLocation));
        return;
      }

      if (File.Exists(builtInReportLocation) == false)
      {
        WriteToConsole_(string.Format("The built in report file {0} could not be found.", builtInReportLocation));
        return;
      }

      if (File.Exists(generatorDataLocation) == false)
      {
        WriteToConsole_(string.Format("The generator data file {0} could not be found.", generatorDataLocation));
        return;
      }

      // starting the actual operation of adding

      WriteToConsole_("Adding a new report to the system");

      try
      {  // this could throw if the service is already stopped
        StopLocalService_();
      }
      catch
      {
      }

      // The third argument lets the copy overwrite an assembly of the same name already in the bin
      // directory.
      File.Copy(dllLocation, binDir + "\\" + Path.GetFileName(dllLocation), true);
      WriteToConsole_(string.Format("Copied the file {0} to the server bin directory", dllLocation));

      AddReportGenerator_(generatorDataLocation);
      AddBuiltinReport_(builtInReportLocation, dbInfo);
      // RecycleIIS_ traces its own errors and does not throw, so the service start below still
      // runs.
      RecycleIIS_();

      WriteToConsole_("Starting the server");
      try
      {
        StartLocalService_();
      }
      catch
      {
      }
    }

    /// <summary>
    /// Reads the first generator element under the root of the given XML file. All six attributes
    /// are required; a missing one throws NullReferenceException. The stored reportGenerators XML
    /// is loaded into ManifestReportsFactory, the new generator is added, and the whole list is
    /// written back under the modification lock.
    /// </summary>
    private static void AddReportGenerator_(string generatorFile)
    {
      string generatorData = File.ReadAllText(generatorFile);
      XmlDocument reportXml = new XmlDocument();
      // A null resolver stops XmlDocument from fetching external DTDs or entities while parsing.
      reportXml.XmlResolver = null;
      reportXml.LoadXml(generatorData);

      XmlElement reportElement = reportXml.DocumentElement;
      XmlNodeList generator = reportElement.SelectNodes("generator");

      string id = generator[0].Attributes["id"].Value;
      string dllName = generator[0].Attributes["generatorModule"].Value;
      string viewModule = generator[0].Attributes["layoutModule"].Value;
      // Must be text that Convert.ToBoolean accepts, such as "true" or "False"; anything else
      // throws FormatException at the AddGenerator call.
      string compartmentalization = generator[0].Attributes["compartmentalization"].Value;
      string rightsAttr = generator[0].Attributes["accessRights"].Value;
      string licensedModulesAttr = generator[0].Attributes["licensedFeatures"].Value;

      XmlElement configuration =
        (XmlElement)XmlUtils.GetNode(generator[0], "config", true);

      IConfiguration dbConfig = CreateDBConfig_("serverconfig");
      ManifestReportsFactory factory = new ManifestReportsFactory((string) dbConfig["reportGenerators"], tracer_);
      factory.AddGenerator(id, dllName, viewModule, rightsAttr, licensedModulesAttr,
                           Convert.ToBoolean(compartmentalization), configuration);
      // The value written is the serialized factory, so it replaces the whole stored generator
      // list.
      dbConfig.AcquireModificationLock();
      dbConfig["reportGenerators"] = factory.ToXml().OuterXml;
      dbConfig.ReleaseModificationLock();
      WriteToConsole_(string.Format("Added the generator {0} to the server config table", id));
    }

    /// <summary>
    /// Each child node of the file's root element becomes one offline report, inserted in document
    /// order. Any failure, including a load or parse error, is rethrown as
    /// SOperationAbortedException with ERR_DB_CANNOT_INSERT_REPORT.
    /// </summary>
    private static void AddBuiltinReport_(string reportFile, DBInfo dbInfo)
    {
      IDBManagerFactory dbManagerFactory = PooledDBManagerFactory.Instance(DBProviderFactory.GetDBProvider(tracer_, dbInfo));
                                            
      using (DBReportDataSource reportDataSource = new DBReportDataSource(tracer_
                                                                                 , dbManagerFactory))
      {
        try
        {
          XmlDocument doc = new XmlDocument();
          doc.XmlResolver = null;
          doc.Load(reportFile);
          
          foreach (XmlNode node in doc.DocumentElement.ChildNodes)
          {
            reportDataSource.InsertReport(ProtectorReport.CreateOfflineReport(node.OuterXml));
          }
        }
        catch (Exception e)
        {
          throw new SOperationAbortedException(e, Errors.ERR_DB_CANNOT_INSERT_REPORT);
        }
      }
      WriteToConsole_("Added the builtin report to the reports table");
    }

    #endregion ## AddReport_ ##

    #region ## UpdateConfig_ ##

    // operations done on the config table
    private static void UpdateConfig_(string[] args)
    {
      // The option is read from right after /updateconfig, but the value name and value are always
      // taken from args[2] and args[3]. For example, "/updateconfig /setval foo bar /configtable
      // dbadmin" sets foo to bar in dbadmin, so /configtable fits only after them.
      int index = FindArgument_(args, UPDATE_CONFIG_ARGUMENT);

      // An unsupported or missing table name has already been reported by GetTableName_.
      string tableName = GetTableName_(args);
      if (tableName == String.Empty)
        return;

      //check what we should do on the config table
      if (args.Length < 2)
      {
        WriteToConsole_(WRONG_ARGUMENTS_NUM);
        DisplayHelp_();
        return;
      }
      // /tablenames and /dbitemnames need no value name, so they are checked before the
      // three-argument minimum.
      if (CheckIsArgument_(args[index + 1], GET_DB_ITEM_TABLES))
      {
        DisplayValueTables_();
        return;
      }
      if (CheckIsArgument_(args[index + 1], GET_DB_ITEM_NAMES))
      {
        DisplayValueNames_(tableName);
        return;
      }

      if (args.Length < 3)
      {
        WriteToConsole_(WRONG_ARGUMENTS_NUM);
        DisplayHelp_();
        return;
      }

      // Exact, case-sensitive comparison; other casings go on to the normal get and set paths.
      if(args[2] == LEGACY_BASE_POLICY_ARGUMENT)
      {
        WriteToConsole_("PLEASE NOTE: for getting or setting the default agent policy, please use the /updatepolicybody option.");
        return;
      }

      if (CheckIsArgument_(args[index + 1],GET_VAL))
      {
        GetConfigValue_(args[2], tableName);
        return;
      }

      // Every remaining option needs a value name plus either a value or a file name.
      if (args.Length < 4)
      {
        WriteToConsole_(WRONG_ARGUMENTS_NUM);
        DisplayHelp_();
        return;
      }
      if (CheckIsArgument_(args[index + 1],SET_VAL))
      {
        SetConfigValue_(args[2], args[3], tableName);
        return;
      }
      if (CheckIsArgument_(args[index + 1],GET_FILE))
      {
        GetConfigFile_(args[2], args[3], tableName);
        return;
      }
      if (CheckIsArgument_(args[index + 1],SET_FILE))
      {
        SetConfigFile_(args[2], args[3], tableName);
        return;
      }
      if (CheckIsArgument_(args[index + 1],SET_XML_FILE))
      {
        SetConfigXMLFile_(args[2], args[3], tableName);
        return;
      }
      WriteToConsole_(WRONG_OPTION_NAME);
      DisplayHelp_();
    }

    // finds the table name in the argument list
    private static string GetTableName_(string[] args)
    {
      // Without /configtable the table is serverconfig. The name after the flag is matched
      // case-insensitively and returned in canonical form, so "DBAdmin" gives "dbadmin". An
      // unknown name, or /configtable as the last argument (caught as an index error), prints a
      // message and returns an empty string, which tells UpdateConfig_ to stop.
      int index = FindArgument_(args, CONFIG_TABLE);

      if (index == -1)
      {
        return ConfigTables.SERVER_CONFIG;
      }

      try
      {
        string tableName = args[index + 1];
        if (tableName.ToLower() == ConfigTables.DB_ADMIN.ToLower())
        {
          return ConfigTables.DB_ADMIN;
        }
        else if (tableName.ToLower() == ConfigTables.POLICY_CONFIG.ToLower())
        {
          return ConfigTables.POLICY_CONFIG;
        }
        else if (tableName.ToLower() == ConfigTables.SCHEDULED_TASKS_STATE.ToLower())
        {
          return ConfigTables.SCHEDULED_TASKS_STATE;
        }
        else if (tableName.ToLower() == ConfigTables.SERVER_CONFIG.ToLower())
        {
          return ConfigTables.SERVER_CONFIG;
        }
        else
        {
          WriteToConsole_("The table " + tableName + " is not supported.");
        }
      }
      catch
      {
        WriteToConsole_("Please supply a table name.");
      }

      return string.Empty;
    }

    // finds the index of the lookedValue string in the argument list
    private static int FindArgument_(string[] args, string lookedValue)
    {
      // Returns the first position that matches, or -1, using the prefix and case rules of
      // CheckIsArgument_.
      for (int i = 0; i < args.Length; i++)
        if (CheckIsArgument_(args[i], lookedValue))
          return i;

      return -1;
    }

    // gets a value from the sent table name with the name valueName, writes the results to the screen
    private static void GetConfigValue_(string valueName, string tableName)
    {
      IConfiguration dbConfig = CreateDBConfig_(tableName);
      if (null == dbConfig)
      {
        return;
      }
      // Any exception from reading the item, such as an unknown name, is reported as the value not
      // being in the table.
      try
      {
        WriteToConsole_(valueName + " = " + dbConfig[valueName]);
      }
      catch
      {
        WriteToConsole_(String.Format(CANNOT_FIND_VALUE, valueName, tableName));
      }
    }

    // sets the value valueName, in table tableName with the new value newVal
    private static void SetConfigValue_(string valueName, string newVal, string tableName)
    {
      // The password item is recognised case-insensitively; its new value is checked for
      // SPECIAL_CHARS and masked in the output.
      bool isPassword = valueName.ToLower() == "domainUserPassword".ToLower();
      if ( isPassword &&
            !CheckPasswordCharacters_(newVal) )
      {
        WriteToConsole_(WRONG_PASSWORD_CHARACTERS);
        return;
      }

      IConfiguration dbConfig = CreateDBConfig_(tableName);
      if (null == dbConfig)
      {
        return;
      }
      // The lock is held around the single write; afterwards a broadcast named after the table is
      // registered through RegisterConfigUpdateMessage_.
      dbConfig.AcquireModificationLock();
      try
      {
        dbConfig[valueName] = newVal;
      }
      catch
      {
        WriteToConsole_(String.Format(CANNOT_FIND_VALUE, valueName, tableName));
      }

      dbConfig.ReleaseModificationLock();

      // For domainUserPassword, ******** is printed in place of the value.
      WriteToConsole_(String.Format(VALUE_WAS_SET, valueName, tableName, isPassword ? "********" : newVal));

      RegisterConfigUpdateMessage_(tableName);
    }


    // gets the value valueName from the table tableName and stores it in the file at fileName
    private static void GetConfigFile_(string valueName, string fileName, string tableName)
    {
      IConfiguration dbConfig = CreateDBConfig_(tableName);
      if (null == dbConfig)
      {
        return;
      }
      // File.Create truncates an existing file, and it runs before the value lookup, so an unknown
      // value name leaves an empty file behind.
      using (FileStream fileStream = File.Create(fileName))
      {
        using (StreamWriter writer = new StreamWriter(fileStream))
        {
          try
          {
            // Writes the stored object's ToString plus a line ending, in StreamWriter's default
            // UTF-8 encoding.
            writer.WriteLine(dbConfig[valueName].ToString());
            WriteToConsole_(fileName + " was created successfully.");
          }
          catch
          {
            WriteToConsole_(String.Format(CANNOT_FIND_VALUE, valueName, tableName));
          }
        }
      }
    }


    // sets the value valueName int he table tableName with the content of fileName
    private static void SetConfigFile_(string valueName, string fileName, string tableName)
    {
      if (!File.Exists(fileName))
      {
        WriteToConsole_("Could not find the file " + fileName + ". Please try again.");
        return;
      }

      string newValue;

      using (FileStream fStream = File.OpenRead(fileName))
      {
        using (StreamReader sReader = new StreamReader(fStream))
        {
          // The whole file, line endings included, becomes the value; StreamReader honours a byte
          // order mark and otherwise reads UTF-8.
          newValue = sReader.ReadToEnd();
        }
      }

      IConfiguration dbConfig = CreateDBConfig_(tableName);
      if (null == dbConfig)
      {
        return;
      }
      dbConfig.AcquireModificationLock();
      try
      {
          dbConfig[valueName] = newValue;
          // Only prints a notice; the value has already been written on the line above.
          if (valueName.StartsWith(LEGACY_BASE_POLICY_ARGUMENT))
          {
              WriteToConsole_("Default agent policy is no longer written to the db config");
          }
      }
      catch
      {
        WriteToConsole_(String.Format(CANNOT_FIND_VALUE, valueName, tableName));
      }
      dbConfig.ReleaseModificationLock();
      WriteToConsole_(String.Format(VALUE_WAS_SET, valueName, tableName, "to the content of " + fileName));

      RegisterConfigUpdateMessage_(tableName);
    }


    // sets the value valueName int he table tableName with the content of fileName
    private static void SetConfigXMLFile_(string valueName, string fileName, string tableName)
    {
      if (!File.Exists(fileName))
      {
        WriteToConsole_("Could not find the file " + fileName + ". Please try again.");
        return;
      }

      string newValue;

      using (FileStream fStream = File.OpenRead(fileName))
      {
        using (StreamReader sReader = new StreamReader(fStream))
        {
          newValue = sReader.ReadToEnd();
        }
      }

      // Only checks that the text is well-formed XML, not that it has any expected structure.
      if (!ValidateXMLContent_(newValue, fileName))
      {
        return;
      }

      IConfiguration dbConfig = CreateDBConfig_(tableName);
      if (null == dbConfig)
      {
        return;
      }
      dbConfig.AcquireModificationLock();
      try
      {
        dbConfig[valueName] = newValue;
      }
      catch
      {
        WriteToConsole_(String.Format(CANNOT_FIND_VALUE, valueName, tableName));
      }
      dbConfig.ReleaseModificationLock();
      WriteToConsole_(String.Format(VALUE_WAS_SET, valueName, tableName, "to the content of " + fileName));

      // notify the server about the change
      RegisterConfigUpdateMessage_(tableName);
    }

    // make sure the content of the file is in a XML format
    private static bool ValidateXMLContent_(string xmlText, string fileName)
    {
      // Returns true when the text parses as XML; the parsed document is discarded.
      try
      {
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.LoadXml(xmlText);
        return true;
      }
      catch
      {
        WriteToConsole_("The content of '" + fileName + "' is not in a valid xml format");
        return false;
      }
    }

    // gets a decrypted or wrapped configuration in order to read/update a db configuration value
    private static IConfiguration GetDbConfig_(DBManager dbManager, string encryptionPassword,
                                               bool isEncrypted, bool validate)
    {
      // Opens an encrypted configuration with the UTF-16 bytes of the password. With validate set,
      // reading domainUserDomain inside the try makes a read failure surface here, where the catch
      // reports it. Either way the exception is rethrown as SOperationAbortedException with
      // ERR_BAD_REQUEST, which ChangeDbInfo_ reports and IsPasswordSecret_ maps to false.
      try
      {
        IConfiguration config;
        if (isEncrypted)
        {
          // For example, "ab" becomes the four bytes 61 00 62 00 in little-endian UTF-16.
          byte[] password = Encoding.Unicode.GetBytes(encryptionPassword);
          config =
            (IConfiguration) ServerConfigurationUtils.GetDBServerConfiguration(tracer_, dbManager, null,
                                                                               password).Unwrap();
          if (validate)
          {
            // check to see that password was right
            object domain = config["domainUserDomain"];
          }
        }
        else
        {
          config = (IConfiguration) ServerConfigurationUtils.GetDBServerConfiguration(tracer_, dbManager, null).Unwrap();
          if (validate)
          {
            // check to see that password was right
            object domain = config["domainUserDomain"];
          }
        }
        return config;
      }
      catch (Exception ex)
      {
        // Only the printed message depends on the mode; the same exception type is thrown in both
        // cases.
        if (isEncrypted)
        {
          WriteToConsole_("Could not decrypt values using current password");
          throw new SOperationAbortedException(ex, Errors.ERR_BAD_REQUEST);
        }
        else
        {
          WriteToConsole_("The configuration was encrypted");
          throw new SOperationAbortedException(ex, Errors.ERR_BAD_REQUEST);
        }
      }
    }

    // Creates a configuration for the given table and fills it with data
    private static IConfiguration CreateDBConfig_(string tableName)
    {
      // Each call builds a new DB manager and configuration object for the table; nothing is
      // cached between calls.
      DBManager dbManager = (DBManager)ServerConfigurationUtils.GetDBManager().Unwrap();
      IConfiguration dbConfig = (IConfiguration)ServerConfigurationUtils.GetDBConfiguration(tracer_, dbManager, tableName, null).Unwrap();
      return dbConfig;
    }

    #endregion ## UpdateConfig_ ##

    // displays a list of all the names of the value tables possible
    private static void DisplayValueNames_(string tableName)
    {
      // Lists the item names the configuration object reports for the chosen table, one per line.
      IConfiguration dbConfig = CreateDBConfig_(tableName);
      WriteToConsole_("Displaying DB Item names for " + tableName + " : ");
      foreach (string itemName in dbConfig.ItemNames)
      {
        WriteToConsole_("  " + itemName);
      }
    }


    // displays the available value tables
    private static void DisplayValueTables_()
    {
      // Fixed text that must be kept in step with ConfigTables and GetTableName_.
      WriteToConsole_("Displaying DB Item tables : ");
      WriteToConsole_("  serverconfig - Default");
      WriteToConsole_("  dbadmin");
      WriteToConsole_("  policyconfig");
      WriteToConsole_("  scheduledtasksstate");
    }

    #region Tracer
    private static void InitTracer_()
    {
      // Takes trace settings from the server configuration file; Main calls this before the
      // administrator check, so refused attempts are traced too.
      TracerFactory.Configure(ManagementServerConstants.ServerConfigurationFile, false);
      tracer_ = TracerFactory.GetTracer(typeof(SPAdmin));
    }

    #endregion

    private static void InitilizeTableMessages_()
    {
      // Rebuilt on each call; every ConfigTables name needs an entry here, or
      // RegisterConfigUpdateMessage_ fails for that table.
      tableMessages_ = new Dictionary<string, string>();
      tableMessages_.Add(ConfigTables.DB_ADMIN, "dbAdminConfigUpdated");
      tableMessages_.Add(ConfigTables.SERVER_CONFIG, "dbConfigUpdated");
      tableMessages_.Add(ConfigTables.POLICY_CONFIG, "policyConfigUpdated");
      tableMessages_.Add(ConfigTables.SCHEDULED_TASKS_STATE, "scheduledTasksStateConfigUpdated");
    }

    // Notifies the management server that it has been updated
    private static void RegisterConfigUpdateMessage_(string tableName)
    {
      // Looks up the message for the canonical table name and registers one broadcast with no
      // payload, through a pooled factory that is disposed afterwards.
      string messageName = tableMessages_[tableName];
      using (IDBManagerFactory dbManagerFactory = GetDBManagerFactory_())
      {
        ClusterBroadcastDataSource clusterBroadcastDataSource = new ClusterBroadcastDataSource(tracer_, dbManagerFactory, SERVER_NAME_NOT_IN_CLUSTER);
        clusterBroadcastDataSource.RegisterClusterBroadcast(messageName, null);
      }
    }

    private static void SetIsShowError_(IEnumerable<string> args)
    {
      // The first match wins, and the flag is set back to false when the argument is absent, so an
      // earlier value never carries over.
      foreach (string arg in args)
      {
        if (CheckIsArgument_(arg, SHOW_ERROR_ARGUMENT))
        {
          isShowError_ = true;
          return;
        }
      }
      isShowError_ = false;
    }

    private static void SetIsSilent_(IEnumerable<string> args)
    {
      // Matches /silent at any position, for example "/updateconfig /getval x /silent"; the flag
      // is set back to false when it is absent.
      foreach (string arg in args)
      {
        if (CheckIsArgument_(arg, SILENT_ARGUMENT))
        {
          isSilent_ = true;
          return;
        }
      }
      isSilent_ = false;
    }

    // checks if the first argument passed is truly the argument by checking the prefix
    private static bool CheckIsArgument_(string argumentToCheck, string argument)
    {
      // Only the candidate is lowercased, so every argument constant must be lowercase.
      // "-RESTART", "/Restart" and "\restart" all match "restart", but a bare "restart" with no
      // prefix does not.
      if (argumentToCheck.ToLower() == LEGAL_PREFIX_ONE + argument ||
        argumentToCheck.ToLower() == LEGAL_PREFIX_TWO + argument ||
          argumentToCheck.ToLower() == LEGAL_PREFIX_THREE + argument)
      {
        return true;
      }

      return false;
    }

    private static void WriteError_(string text)
    {
      // Console output needs /debug and ignores /silent; the trace copy is written whenever the
      // tracer exists.
      if (isShowError_)
        Console.WriteLine(text);

      if (tracer_ != null)
        tracer_.Error(text);
    }


    /// <summary>
    /// The text is used as a composite format string when parms are given; without parms it is
    /// written as it is, braces included. Empty text still prints a blank line, but it is not
    /// traced.
    /// </summary>
    private static void WriteToConsole_(string text, params string[] parms)
    {
      // Every console line starts with one extra space.
      if (!isSilent_)
        Console.WriteLine(" " + (parms.Length == 0 ? text : String.Format(text, parms)));

      // The tracer gets the text and parms separately, with "> " in front of the text.
      if (tracer_  != null && text != String.Empty)
        tracer_.Info("> " + text, parms);
    }


    // displays the help message -
    // lists all the available operations
    private static void DisplayHelp_()
    {
      // Lists only the public commands; the others are described by DisplayHiddenHelp_.
      WriteToConsole_(" Usage: SPAdmin <command> [ <options> ]");
      WriteToConsole_(" Commands (Case Insensitive): ");

      WriteToConsole_("   /restart");
      WriteToConsole_("     Restarts the server.");
      WriteToConsole_(string.Empty);

      WriteToConsole_("   /start");
      WriteToConsole_("     Starts the server (by starting the domain service).");
      WriteToConsole_(string.Empty);

      WriteToConsole_("   /stop");
      WriteToConsole_("     Stops the server (by stopping the local service).");
      WriteToConsole_(string.Empty);

      WriteToConsole_("   /silent");
      WriteToConsole_("     Writes the progress to the trace log instead of the screen");
      WriteToConsole_(string.Empty);

      WriteToConsole_("   /debug");
      WriteToConsole_("     In case of error, will write the full exception stack trace to the screen");
      WriteToConsole_(string.Empty);

      WriteToConsole_("   /help");
      WriteToConsole_("     Displays this help message.");
    }

    private static void DisplayHiddenHelp_()
    {
      // Describes the commands left out of DisplayHelp_; its text must match the argument forms
      // that Main, UpdateConfig_ and UpdatePolicy_ accept.
      WriteToConsole_(" Usage: SPAdmin <command> [ <options> ]");
      WriteToConsole_(" Commands (Case Insensitive): ");

      WriteToConsole_(string.Empty);
      WriteToConsole_("   /updateconfig");
      WriteToConsole_("     Gets or sets values for the db configuration");
      WriteToConsole_("      Options : ");
      WriteToConsole_("       /tablenames");
      WriteToConsole_("         Displays a list of possible tables to get or set from");
      WriteToConsole_("       /dbitemnames");
      WriteToConsole_("         Displays a list of possible item names to get or set");
      WriteToConsole_("       /getval valueName");
      WriteToConsole_("         Gets the value with the sent name");
      WriteToConsole_("       /setval valueName newValue");
      WriteToConsole_("         Sets the value with the sent name as newValue");
      WriteToConsole_("       /getfile valueName fileName");
      WriteToConsole_("         Gets the value with the sent name and stores it in a file");
      WriteToConsole_("       /setfile valueName fileName");
      WriteToConsole_("         Sets the value with the sent name with the content of the file");
      WriteToConsole_("       /setxmlfile valueName fileName");
      WriteToConsole_("         Sets the value with the sent name with the content of the file (validates xml format)");
      WriteToConsole_("       All options (except for tablenames) can be followed by /configtable tableName, default value is serverconfig");

      WriteToConsole_(string.Empty);
      WriteToConsole_("   /checkstatus User     <SID of User>");
      WriteToConsole_("     Return the authentication status of a User. ");
      WriteToConsole_("     The status can be one of: Not Registered / Registered / Blocked.");
      
      WriteToConsole_(string.Empty);
      WriteToConsole_("   /checkstatus Client   <Computer Name>");
      WriteToConsole_("     Return the authentication status of a Client. ");
      WriteToConsole_("     The status can be one of: Not Registered / Registered / Blocked.");
      
      WriteToConsole_(string.Empty);
      WriteToConsole_("   /resetstatus User     <SID of User>");
      WriteToConsole_("     Reset the authentication status of a User to be Not Registered.");
      WriteToConsole_("     *** PAY ATTENTION: An IIS restart is needed after this action!! ***");
      
      WriteToConsole_(string.Empty);
      WriteToConsole_("   /resetstatus Client   <Computer Name> [Reset Status Event Message]");
      WriteToConsole_("     Reset the status of a Client to be Not Registered. Generates a server event if the operation finishes successfully");
      WriteToConsole_("     *** PAY ATTENTION: An IIS restart is needed after this action!! ***");

      WriteToConsole_(string.Empty);
      WriteToConsole_("   /setsecret <Computer Name> <Machine Encryption Secret> ['noreverse']");
      WriteToConsole_("     Associates the specified machine encryption secret with the specified computer. If 'noreverse' is specified the secret is taken as is.");
      WriteToConsole_("     *** PAY ATTENTION: A server restart is needed after this action!! ***");

      WriteToConsole_(string.Empty);
      WriteToConsole_("   /testsecret <Computer Name> <Machine Encryption Secret> ['noreverse']");
      WriteToConsole_("     Compares the specified machine encryption secret with the specified computer's. If 'noreverse' is specified the secret is taken as is.");
      WriteToConsole_("     This action doesn't modify the DB.");

      WriteToConsole_(string.Empty);
      WriteToConsole_("   /copysecrets <Source Computer Name> <Target Computer Name>");
      WriteToConsole_("     Copies the secrets of the Source Computer Name to the Target Computer Name.");
      WriteToConsole_("     *** PAY ATTENTION: A server restart is needed after this action!! ***");

      WriteToConsole_(string.Empty);
      WriteToConsole_("   /updatepolicybody or /updatepolicymd");
      WriteToConsole_("     Gets or sets values for the db configuration");
      WriteToConsole_("      Options : ");
      WriteToConsole_("       /getval valueName");
      WriteToConsole_("         Gets the value with the sent name");
      WriteToConsole_("       /setval valueName newValue");
      WriteToConsole_("         Sets the value with the sent name as newValue");
      WriteToConsole_("       /getfile valueName fileName");
      WriteToConsole_("         Gets the value with the sent name and stores it in a file");
      WriteToConsole_("       /setfile valueName fileName");
      WriteToConsole_("         Sets the value with the sent name with the content of the file");
      WriteToConsole_("     *** PAY ATTENTION: A server restart is needed after this action!! ***");

      WriteToConsole_(string.Empty);
      WriteToConsole_("   /repairdefs");
      WriteToConsole_("     Removes duplicate entries from the definitionitems DB table.");

      WriteToConsole_(string.Empty);
      WriteToConsole_("   /createbackupfile path=<syb path> password=<syb password>");
      WriteToConsole_("     Create backup system configuration file (.syb)");
    }

    private static void RestartServer_()
    {
      // The service is stopped and its process killed before IIS is restarted, and it is started
      // last; an exception while stopping ends the restart before IIS is touched.
      WriteToConsole_("Restarting server: ");
      StopLocalService_();
      RecycleIIS_();
      StartLocalService_();
      WriteToConsole_("Server restarted");
    }

    #region ## CreateBackupFile_

    private static DBInfo CreateDBInfo_()
    {
      // Reads dbinfo.xml from the server bin directory. If the file cannot be loaded or parsed, it
      // prints a message and returns null, so callers only need a null check.
      string binDir = ManagementServerConstants.BinDirectory;
      XmlDocument doc = new XmlDocument();
      doc.XmlResolver = null;
      string dbInfoPath = Path.Combine(binDir, "dbinfo.xml");
      try
      {
        doc.Load(dbInfoPath);
      }
      catch (Exception e)
      {
        WriteToConsole_("Could not load the file {0} ", dbInfoPath);
        WriteError_(e.ToString());
        return null;
      }
      try
      {
        return new DBInfo(doc.DocumentElement);
      }
      catch (Exception e)
      {
        WriteToConsole_("Failed to load dbinfo file");
        WriteError_(e.ToString());
        return null;
      }
    }

    private static void CreateBackupFile_(string fileName, string password, DBInfo dbInfo)
    {
      // The pooled factory is built from the given dbinfo rather than from server configuration,
      // and it is disposed once the backup call returns.
      using (IDBManagerFactory dbManagerFactory = PooledDBManagerFactory.Instance(DBProviderFactory.GetDBProvider(tracer_, dbInfo)))
      {
        DBMaintenanceManager maintenanceManager = GetDBMaintenanceManager_(dbManagerFactory, dbInfo);
        maintenanceManager.BackupSystemConfiguration(fileName, password);
      }
    }

    private static Caltavex.Backend.Server.DB.DBMaintenanceManager GetDBMaintenanceManager_(IDBManagerFactory
                                                                                            dbManagerFactory,
                                                                                            DBInfo dbinfo)
    {
      // The maintenance task source works on the dbmaintenancetasks table and is given the cluster
      // node source and the dbinfo; the factory call builds the manager from that source.
      using (ClusterNodeDataSource dataSource = new ClusterNodeDataSource(tracer_, dbManagerFactory,
                                                                          DEFAULT_CLUSTER_ACTIVE))
      {
        DBMaintenanceTasksDataSource maintenanceTaskDS =
          new DBMaintenanceTasksDataSource(tracer_, "dbmaintenancetasks", dataSource,
                                           dbManagerFactory, dbinfo);
        return DBMaintenanceManagerFactory.GetDBMaintenanceManager(tracer_, maintenanceTaskDS);
      }
    }

    #endregion

    #region ## StartLocalService_ ##

    private static void StartLocalService_()
    {
      try
      {
        // A leftover process is killed before the service starts. An InvalidOperationException is
        // reported as a missing service and rethrown; AddReport_ swallows it, while Main's catch
        // reports it.
        KillLocalServiceProcess_();
        WriteToConsole_("Starting Local Service");
        ServiceUtils.StartService(LOCAL_SERVICE_NAME_);
        WriteToConsole_("Local Service Started");
      }
      catch (InvalidOperationException)
      {
        WriteToConsole_("Local Service could not be found on the local machine");
        throw;
      }
    }

    #endregion

    #region ## StopLocalService_ ##

    private static void StopLocalService_()
    {
      try
      {
        WriteToConsole_("Stopping Local Service");
        // Once the service reports stopped, any process still running under the executable's name
        // is killed.
        ServiceUtils.StopService(LOCAL_SERVICE_NAME_);
        WriteToConsole_("Local Service Stopped");
        KillLocalServiceProcess_();
      }
      catch (InvalidOperationException)
      {
        WriteToConsole_("Local Service could not be found on the local machine");
        throw;
      }
    }

    #endregion

    #region ## KillLocalServiceProcess_ ##

    private static void KillLocalServiceProcess_()
    {
      // Kills every process with that name, waiting up to 5000 ms for each to exit. A failure is
      // reported for that process and the loop moves on to the next.
      Process[] localServiceProcesses = Process.GetProcessesByName(LOCAL_SERVICE_EXE_);
      foreach (Process process in localServiceProcesses)
      {
        WriteToConsole_("Killing SPLocalService");
        try
        {
          // Process.Kill throws Win32Exception when the process is already terminating or cannot
          // be terminated, and InvalidOperationException when it has already exited; both are
          // caught below.
          process.Kill();
          process.WaitForExit(5000);
        }
        catch (Win32Exception)
        {
          WriteToConsole_("Failed to kill SPLocalService.exe - process was terminating or can't be terminated");
        }
        catch (InvalidOperationException)
        {
          WriteToConsole_("Failed to kill SPLocalService.exe - process has already exited");
        }

      }
    }

    #endregion ## KillLocalServiceProcess_ ##

    #region ## RecycleIIS_ ##

    // recycles the IIS's application pool
    private static void RecycleIIS_()
    {
      // Whatever version is reported, W3SVC is stopped and started again, and only the printed
      // reason changes. Every exception is traced and swallowed, so callers carry on.
      try
      {
        WriteToConsole_("Checking IIS version");
        IISProvider iisProvider = IISInfo.GetIISProviderForLocalhost();

        string version = iisProvider.GetIISVersion().ToString();
        string virtualDirectoryName, applicationDirectory, applicationPool, virtualDirectoryUrl;
        ServerConfigurationUtils.GetWebAppInfo(out virtualDirectoryName, out applicationDirectory,
                                               out applicationPool,
                                               out virtualDirectoryUrl);
        WriteToConsole_("Version = " + version);

        if (version == IIS_VER_6)
        {
          try
          {
            HandleRestartIIS5_(
              "Recycling the application pool will not kill the w3wp process, restarting services");
          }
          catch
          {
            HandleRestartIIS5_("Cannot find the App Pool for version 6, restarting services");
          }
        }
        else
        {
          HandleRestartIIS5_("Old IIS Version, Cannot recycle App Pool, restarting services");
        }
      }
      catch(Exception ex) {
        tracer_.Error(ex.Message, "IIS restart error");
      }
    }

    // handles the case of IIS5 or version 6 - we need to lock the application pool
    private static void HandleRestartIIS5_(string reason)
    {
      // Stops and then starts the IIS W3SVC service, waiting up to five minutes for each state.
      // WaitForStatus throws a timeout exception when the limit passes, and that exception reaches
      // RecycleIIS_.
      WriteToConsole_(reason);


      ServiceController iisController = new ServiceController("W3SVC");

      WriteToConsole_("Stoping W3SVC with 5 minutes timeout.");
      iisController.Stop();
      iisController.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, 5, 0, 0));
      WriteToConsole_("Service W3SVC was stopped.");

      WriteToConsole_("Starting W3SVC with 5 minutes timeout.");
      iisController.Start();
      iisController.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 5, 0, 0));
      WriteToConsole_("Service W3SVC was started.");
    }

    #endregion

    #region ## ChangeDbInfo_ ##

    // changes a db info fields
    private static void ChangeDbInfo_(string dbInfoPath, string parameterChange)
    {
      // Splits at the first '=', so "port=1433" gives key "port" and value "1433"; the key is
      // lowercased, while the value is kept as typed.
      int index = parameterChange.IndexOf('=');
      if (index == -1)
      {
        WriteToConsole_("Proper use of this option is Key=NewValue");
        return;
      }
      string key = parameterChange.Substring(0, index).ToLower();
      string value = parameterChange.Substring(index + 1);
      // Loading fixed dbinfo file
      XmlDocument doc = new XmlDocument();
      doc.XmlResolver = null;
      try
      {
        doc.Load(dbInfoPath);
      }
      catch (Exception e)
      {
        WriteToConsole_("Could not load the file " + dbInfoPath + " as Xml");
        WriteError_(e.ToString());
        return;
      }
      try
      {
        // For every key, dbinfo is parsed, changed by SetDbInfoValue_ and written back; only a
        // password change also touches the database configuration.
        DBInfo dbInfo = new DBInfo(doc.DocumentElement);
        string oldPassword = dbInfo.Password;
        bool isPasswordChanged = false;
        string password = string.Empty;
        DBManager dbManager = null;
        ReadWriteMemoryConfiguration dbConfig = null;

        // Finds which password connects, then which one the stored cryptoPasswordHash matches. If
        // the match is the old password, the configuration is decrypted into memory now, before
        // dbinfo changes, so it can be encrypted again under the new password after the file is
        // written.
        if (key == "password")
        {
          if (!CheckPasswordCharacters_(value))
          {
            WriteToConsole_(WRONG_PASSWORD_CHARACTERS);
            return;
          }

          string symmetricCryptoProviderKeyOldPasswordHash = CryptoUtils.GetHashedValue(oldPassword);
          string symmetricCryptoProviderKeyNewPasswordHash = CryptoUtils.GetHashedValue(value);

          //create dbmanager with old dbinfo and see if it works
          DBInfo oldDbInfo = new DBInfo(dbInfo.User, dbInfo.Password, dbInfo.Domain, dbInfo.DBHost, dbInfo.DBName,
                                        dbInfo.Port, dbInfo.MaxQueryLength, dbInfo.DBProvider, dbInfo.External,
                                        dbInfo.ServiceName);
          IDBProvider dbProvider = DBProviderFactory.GetDBProvider(tracer_, oldDbInfo, 4, 20);
          dbManager = new DBManager(dbProvider, tracer_);

          //create dbmanager with new dbinfo and see if it works
          oldDbInfo = new DBInfo(dbInfo.User, value, dbInfo.Domain, dbInfo.DBHost, dbInfo.DBName,
                                 dbInfo.Port, dbInfo.MaxQueryLength, dbInfo.DBProvider, dbInfo.External,
                                 dbInfo.ServiceName);
          dbProvider = DBProviderFactory.GetDBProvider(tracer_, oldDbInfo, 4, 20);
          DBManager newDbManager = new DBManager(dbProvider, tracer_);

          isPasswordChanged = true;
          // True only when the old password fails to connect and the new one works; if neither
          // connects, the exception ends the method in the catch below.
          bool useNewPassword = UseNewPassword_(dbManager, newDbManager);
          if (useNewPassword)
          {
            dbManager = newDbManager;
          }

          // The old hash matches, so the configuration is still under the old password and must be
          // encrypted again under the new one.
          if (IsPasswordSecret_(dbManager, symmetricCryptoProviderKeyOldPasswordHash))
          {
            password = oldPassword;
            WriteToConsole_("Using old password as secret");
          }
          else if (IsPasswordSecret_(dbManager, symmetricCryptoProviderKeyNewPasswordHash))
          {
            // The new hash matches, so the configuration already uses the new password and only
            // dbinfo is rewritten.
            password = value;
            WriteToConsole_("Using new password as secret");
            isPasswordChanged = false;
          }
          else
          {
            // Neither hash matches; dbinfo is still rewritten, but the configuration is left as it
            // is.
            WriteToConsole_("New and old passwords do not match the db");
            isPasswordChanged = false;
          }
          if (isPasswordChanged)
          {
            // With validation, a wrong old password fails here, before the dbinfo file is touched.
            IConfiguration dbConfigDecrypted = GetDbConfig_(dbManager, password, true, true);
            dbConfig = new ReadWriteMemoryConfiguration(dbConfigDecrypted);
            WriteToConsole_("Configuration stored for encryption");
          }
        }

        // A bad key or value throws before the file is written, so dbinfo.xml stays unchanged.
        if (!SetDbInfoValue_(dbInfo, key, value))
          throw new SOperationAbortedException(Errors.ERR_BAD_REQUEST, "Value not in correct format or key not found");
        // The file is written back in its existing encrypted or plain form.
        File.WriteAllText(dbInfoPath, dbInfo.
          ToXml(dbInfo.Encrypted).OuterXml);
        if (isPasswordChanged)
        {
          // Runs after the file is written, so if this step throws, dbinfo.xml already holds the
          // new password.
          ReEncryptConfig_(dbManager, dbConfig, value);
        }

        // A password is masked in the confirmation line.
        WriteToConsole_(key + " was set to '" + (key == "password" ? "********" : value) + "'");
        WriteToConsole_("Please restart your server services and any consoles connected to this server.");
      }
      catch (Exception e)
      {
        WriteToConsole_("Could not change the wanted value");
        WriteError_(e.ToString());
      }
    }


    private static bool CheckPasswordCharacters_(string newPassword)
    {
      // Returns false if any SPECIAL_CHARS character appears; "p&ss" is rejected for its '&'.
      if ( newPassword.IndexOfAny(SPECIAL_CHARS) != -1 )
      {
        return false;
      }

      return true;
    }

    // sets the value of the DBInfo's property which corresponds to name to the new value: val
    // name is case insensetive
    private static bool SetDbInfoValue_(DBInfo dbInfo, string name, string val)
    {
      // Each recognised key sets one DBInfo property and returns true. It prints a message and
      // returns false for an unknown key, a port that is not a valid uint (such as "-1" or
      // "70000000000"), a provider other than MsSql or MySql, or an external value that is not a
      // boolean.
      switch (name.ToLower())
      {
        case "user":
          dbInfo.User = val;
          return true;
        case "password":
          dbInfo.Password = val;
          return true;
        case "domain":
          dbInfo.Domain = val;
          return true;
        case "dbhost":
          dbInfo.DBHost = val;
          return true;
        case "dbname":
          dbInfo.DBName = val;
          return true;
        case "port":
          try
          {
            uint port = Convert.ToUInt32(val);
            dbInfo.Port = port;
            return true;
          }
          catch (Exception e)
          {
            WriteToConsole_("The value for port must be uint");
            WriteError_(e.ToString());
            return false;
          }
        case "dbprovider":
          if (val.ToLower() == DBProviders.MSSql.ToString().ToLower())
          {
            dbInfo.DBProvider = DBProviders.MSSql;
          }
          else if (val.ToLower() == DBProviders.MySql.ToString().ToLower())
          {
            dbInfo.DBProvider = DBProviders.MySql;
          }
          else
          {
            WriteToConsole_("DBProvider can be either MsSQL or MySQL");
            return false;
          }
          // Leaves the switch for the final return true instead of returning inside the case.
          break;
        case "external":
          try
          {
            bool boolVal = Convert.ToBoolean(val);
            dbInfo.External = boolVal;
            return true;
          }
          catch (Exception e)
          {
            WriteToConsole_("The value for external must be boolean");
            WriteError_(e.ToString());
            return false;
          }
        default:
          WriteToConsole_("The parameter with the name '" + name + "' is not supported");
          return false;
      }
      return true;
    }

    // copy from memory config to db config, and set the hashed password
    private static void CopyConfig_(IConfiguration dbConfig, IConfiguration memoryConfig, string newPasswordHash)
    {
      // Copies every item of the plain in-memory configuration into the configuration opened with
      // the new password, then stores the new password's hash, all under one modification lock.
      dbConfig.AcquireModificationLock();
      foreach (string itemName in memoryConfig.ItemNames)
      {
        dbConfig[itemName] = memoryConfig[itemName];
      }
      dbConfig["cryptoPasswordHash"] = newPasswordHash;
      dbConfig.ReleaseModificationLock();
      WriteToConsole_("Configuration has been reencrypted");
      WriteToConsole_("<--It is highly recommended that you backup your secrets again for future restore.-->");
    }


    // know if the symmetric crypto provider's hashed key is the hashed password

    private static bool IsPasswordSecret_(DBManager dbManager, string passwordHash)
    {
      try
      {
        // Opens the configuration without validation and compares its stored cryptoPasswordHash
        // with the given hash; any exception counts as no match.
        IConfiguration dbConfig = GetDbConfig_(dbManager, String.Empty, true, false);
        if (dbConfig["cryptoPasswordHash"].ToString() == passwordHash)
        {
          return true;
        }
      }
      catch
      {
        return false;
      }

      return false;
    }

    // re encrypt the configuration using the new password
    // params : dbManager - connection used to read the configuration with the new password
    //          memoryConfig - plain text config,
    //          newPassword - new password, compare it with dbConfig and sign
    private static void ReEncryptConfig_(DBManager dbManager, IConfiguration memoryConfig, string newPassword)
    {
      // Must use the same CryptoUtils.GetHashedValue that ChangeDbInfo_ compares with, or
      // IsPasswordSecret_ will not match the stored hash next time.
      string newPasswordHash = CryptoUtils.GetHashedValue(newPassword);
      IConfiguration dbConfig = GetDbConfig_(dbManager, newPassword, true, false);
      CopyConfig_(dbConfig, memoryConfig, newPasswordHash);
    }

    private static bool UseNewPassword_(DBManager dbManagerWithOldPassword,
                                                           DBManager dbManagerWithNewPassword)
    {
      try
      {
        // Tries the old password first, and the new one only if connecting with the old one
        // throws. Returns false when the old one works and true when only the new one does; throws
        // SOperationAbortedException when neither connects.
        dbManagerWithOldPassword.Connect();
        dbManagerWithOldPassword.Disconnect();
        WriteToConsole_("Connected with current password");
      }
      catch
      {
        try
        {
          dbManagerWithNewPassword.Connect();
          dbManagerWithNewPassword.Disconnect();
          WriteToConsole_("Connected with new password");
        }
        catch (Exception e)
        {
          WriteError_(e.ToString());
          WriteToConsole_("Cannot connect to the db with either password");
          throw new SOperationAbortedException(Errors.ERR_BAD_REQUEST, "Cannot connect to db");
        }
        return true;
      }

      return false;
    }
    #endregion

    #region ## UpdatePolicy_ ##
    private static void UpdatePolicy_(string field, string[] args)
    {
      // The arguments are the option, the policy name, then a value or file, as in
      // "/updatepolicybody /getfile defaultagentpolicy out.xml"; the name is validated before the
      // option, so an unknown name shows help even for /getval.
      if(args.Length < 3)
      {
        WriteToConsole_(WRONG_ARGUMENTS_NUM);
        DisplayHelp_();
        return;
      }

      int policyId;
      if(!GetValidPolicyNo_(args[2], out policyId))
      {
        return;
      }

      if (CheckIsArgument_(args[1], GET_VAL))
      {
        OutputPolicyValue_(field, policyId);
        return;
      }

      if (args.Length < 4)
      {
        WriteToConsole_(WRONG_ARGUMENTS_NUM);
        DisplayHelp_();
        return;
      }
      if (CheckIsArgument_(args[1], SET_VAL))
      {
        UpdatePolicyValue_(field, policyId, args[3]);
        return;
      }
      if (CheckIsArgument_(args[1], GET_FILE))
      {
        GetPolicyFile_(field, policyId, args[3]);
        return;
      }
      if (CheckIsArgument_(args[1], SET_FILE))
      {
        SetPolicyFile_(field, policyId, args[3]);
        return;
      }
      WriteToConsole_(WRONG_OPTION_NAME);
      DisplayHelp_();
    }

    // sets the value of policy policyId for the field field with the content of filename
    private static void SetPolicyFile_(string field, int policyId, string fileName)
    {
      if (!File.Exists(fileName))
      {
        WriteToConsole_("Could not find the file " + fileName + ". Please try again.");
        return;
      }

      string newValue;

      using (FileStream fStream = File.OpenRead(fileName))
      {
        using (StreamReader sReader = new StreamReader(fStream))
        {
          newValue = sReader.ReadToEnd();
          // The file must be well-formed XML; a parse failure stops before any database access.
          try
          {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(newValue);
          }
          catch (XmlException)
          {
            WriteToConsole_("the given file does not contain a valid policy");
            return;
          }
        }
      }

      try
      {
        // Any failure while writing is reported as the policy not being found.
        SetPolicyValue_(field, policyId, newValue);
      }
      catch (Exception)
      {
        WriteToConsole_(String.Format("Policy {0} could not be found", policyId));
      }

    }

    // gets the value of policy policyId for the field field and writes it to the file at fileName, existing content will be overwritten
    private static void GetPolicyFile_(string field, int policyId, string fileName)
    {
      string content = null;

      try
      {
        content = GetPolicyValue_(field, policyId);
      }
      catch (Exception)
      {
        WriteToConsole_(String.Format("Policy {0} could not be found", policyId));
      }

      // A missing row or a lookup error leaves content empty, and then no file is created.
      if (String.IsNullOrEmpty(content))
      {
        return;
      }

      using (FileStream fStream = File.Create(fileName))
      {
        // The policy is written as indented UTF-16 XML without a declaration, and File.Create
        // replaces any existing file.
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Encoding = Encoding.Unicode;
        settings.Indent = true;
        settings.NewLineChars = Environment.NewLine;
        settings.NewLineHandling = NewLineHandling.Replace;
        settings.OmitXmlDeclaration = true;
        using (XmlWriter writer = XmlWriter.Create(fStream, settings))
        {
          try
          {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            // Content that does not parse as XML is reported as a write failure after the file has
            // already been created.
            doc.LoadXml(content);
            doc.Save(writer);
            WriteToConsole_(fileName + " was created successfully.");
          }
          catch
          {
            WriteToConsole_(String.Format("File {0} could not be written", fileName));
          }
        }
      }
    }

    // sets the value of policy policyId for the field field to the value value
    private static void UpdatePolicyValue_(string field, int policyId, string value)
    {
      try
      {
        // The value is stored as given, without the XML check that SetPolicyFile_ makes.
        SetPolicyValue_(field, policyId, value);
      }
      catch (Exception)
      {
        WriteToConsole_(String.Format("Policy {0} could not be found", policyId));
      }
    }

    // writes the value of policy policyId for the field field to the screen
    private static void OutputPolicyValue_(string field, int policyId)
    {
      try
      {
        // A missing policy prints an empty value here, because GetPolicyValue_ returns an empty
        // string when there is no row; only errors print the not-found message.
        WriteToConsole_(String.Format("The value of field {0} for policy {1} is {2}", field, policyId, GetPolicyValue_(field, policyId)));
      }
      catch (Exception)
      {
        WriteToConsole_(String.Format("Policy {0} could not be found", policyId));
      }
    }

    // returns false if the sent name does not correspond to a legal policy id, (and DisplayHelp_ if so)
    // sets the id of the policy it finds in policyId
    private static bool GetValidPolicyNo_(string policyStr, out int policyId)
    {
      policyId = -1;

      // Exact, case-sensitive alias for the default agent policy.
      if (policyStr == LEGACY_BASE_POLICY_ARGUMENT)
      {
        policyId = Convert.ToInt32(ReservedPolicyIds.ReservedIds.DefaultAgent);
        return true;
      }

      try
      {
        // Enum.Parse is case-sensitive and also accepts numeric text, so both a member name and a
        // number such as "3" give an id. Anything else prints help and returns false, with
        // policyId left at -1.
        policyId = Convert.ToInt32(Enum.Parse(typeof(ReservedPolicyIds.ReservedIds), policyStr));
        return true;
      }
      catch (Exception)
      {
      }

      WriteToConsole_("Invalid policy ID");
      DisplayHelp_();
      return false;
    }


    // gets the value of policy policyId for field field
    private static string GetPolicyValue_(string field, int policyId)
    {
      IDBManagerFactory dbManagerFactory = GetDBManagerFactory_();
      DBManager dbManager = null;
      try
      {
        // Reads the field from the policies row whose Archived is 0 and whose Id matches. No row
        // gives an empty string and more than one row throws. Other errors are traced and rethrown
        // as ERR_DB_OPERATION_FAILED, and the manager goes back to the factory in finally.
        dbManager = dbManagerFactory.AcquireConnectedDBManager();
        IQueryBuilder builder = dbManager.QueryBuilder;

        IPredicate pred = PredicateUtils.CombinePredicates(builder,
        PredicateUtils.CreateEqualsPredicate(builder, PoliciesColumns.ARCHIVED, 0),
        PredicateUtils.CreateEqualsPredicate(builder, PoliciesColumns.ID, policyId),
        BinOperators.And);

        ISelect transactionQuery = builder.Select(new IColumnName[] { builder.ColumnName(field) },
                                                   new IFromClause[] { builder.FromClause("policies") },
                                                   pred,
                                                   null,
                                                   null);

        DataTable transactionData = dbManager.Select(transactionQuery);
        if (transactionData.Rows.Count == 0)
        {
          return string.Empty;
        }
        else if (transactionData.Rows.Count > 1)
        {
          throw new Exception(String.Format("Illegal number of live policies of type {0}", policyId));
        }
        else
        {
          return transactionData.Rows[0][field].ToString();
        }
      }
      catch (SOperationAbortedException)
      {
        throw;
      }
      catch (Exception ex)
      {
        tracer_.Error(ex, "GetPolicy failed");
        throw SOperationAbortedException.FromException(ex, Errors.ERR_DB_OPERATION_FAILED);
      }
      finally
      {
        if (dbManager != null)
        {
          try
          {
            dbManagerFactory.ReleaseDBManager(dbManager);
          }
          catch (Exception ex)
          {
            tracer_.Error(ex, "Failed to release the specified DB manager.");
          }
        }
      }
    }

    // sets the value of policy policyId for field field to newVal
    private static void SetPolicyValue_(string field,  int policyId, string newVal)
    {
      IDBManagerFactory dbManagerFactory = GetDBManagerFactory_();
      DBManager dbManager = null;
      try
      {
        dbManager = dbManagerFactory.AcquireConnectedDBManager();
        // The update runs in a serializable transaction that is rolled back, and the exception
        // rethrown, if the update or the commit fails.
        dbManager.StartTransaction(IsolationLevel.Serializable);
        try
        {
          IQueryBuilder builder = dbManager.QueryBuilder;
          IPredicate pred = PredicateUtils.CombinePredicates(builder,
            PredicateUtils.CreateEqualsPredicate(builder, PoliciesColumns.ARCHIVED, 0),
            PredicateUtils.CreateEqualsPredicate(builder, PoliciesColumns.ID, policyId),
            BinOperators.And);

          IColumnAssignment columnAssignment = builder.ColumnAssignment(field, builder.Value(newVal));
          IUpdate transactionQuery = builder.UpdateFromValues("policies",
                                                             new IColumnAssignment[] { columnAssignment },
                                                             pred);
          dbManager.Update(transactionQuery);
          dbManager.Commit();
        }
        catch (Exception)
        {
          dbManager.Rollback();
          throw;
        }
        // Runs after a successful commit; a change to the default agent policy also sets
        // agentPolicyChanged in serverconfig, which registers that table's update broadcast.
        if (policyId == (int)ReservedPolicyIds.ReservedIds.DefaultAgent)
        {
          SetConfigValue_("agentPolicyChanged", bool.TrueString, ConfigTables.SERVER_CONFIG);
        }
      }
      catch (SOperationAbortedException)
      {
        throw;
      }
      catch (Exception ex)
      {
        tracer_.Error(ex, "SetPolicy failed");
        throw SOperationAbortedException.FromException(ex, Errors.ERR_DB_OPERATION_FAILED);
      }
      finally
      {
        if (dbManager != null)
        {
          try
          {
            dbManagerFactory.ReleaseDBManager(dbManager);
          }
          catch (Exception ex)
          {
            tracer_.Error(ex, "Failed to release the specified DB manager.");
          }
        }
      }
    }

    #endregion

    /// <summary>
    /// Finds items that have more than one row flagged Last = 1 and clears the flag on every such
    /// row below the highest revision, all inside one serializable transaction.
    /// </summary>
    private static void RepairDefItemCorruption_()
    {
      IDBManagerFactory dbManagerFactory = GetDBManagerFactory_();
      DBManager dbManager = null;
      try
      {
        dbManager = dbManagerFactory.AcquireConnectedDBManager();
        dbManager.StartTransaction(IsolationLevel.Serializable);
        try
        {
          IQueryBuilder builder = dbManager.QueryBuilder;
          // Groups the Last = 1 rows by definition and item, keeps only groups with more than one
          // row, and returns each group's highest revision as maxrev.
          string selectQuery = string.Format("SELECT {0},{1},MAX({2}) AS maxrev FROM {3} WHERE {4} = 1 GROUP BY {0},{1} HAVING COUNT(*) > 1",
                                            DefItemsColumns.DEF_ID,
                                            DefItemsColumns.ID,
                                            DefItemsColumns.REVISION,
                                            "definitionitems",
                                            DefItemsColumns.LAST);

          DataTable dups = dbManager.Execute(selectQuery);
          if (dups.Rows.Count == 0)
          {
            WriteToConsole_("No duplicate entries found, not taking any action");
            tracer_.Info("No duplicate entries found in definitionitems table, not taking any action");
            return;
          }

          WriteToConsole_("Number of corrupted items: " + dups.Rows.Count);
          foreach (DataRow dup in dups.Rows)
          {
            string tableName = "definitionitems";
            IColumnAssignment[] setClauses = new IColumnAssignment[] { builder.ColumnAssignment(DefItemsColumns.LAST, builder.Value(0)) };
            // For example, item 7 of definition 3 with Last = 1 at revisions 4 and 6 gets maxrev
            // 6, so only the revision 4 row is set to Last = 0.
            IPredicate where = PredicateUtils.CombinePredicates(builder,
                                                                 BinOperators.And,
                                                                 builder.BinaryPred(BinOperators.Eq, builder.ColumnName(DefItemsColumns.DEF_ID), builder.Value(dup[DefItemsColumns.DEF_ID])),
                                                                 builder.BinaryPred(BinOperators.Eq, builder.ColumnName(DefItemsColumns.ID), builder.Value(dup[DefItemsColumns.ID])),
                                                                 builder.BinaryPred(BinOperators.Eq, builder.ColumnName(DefItemsColumns.LAST), builder.Value(1)),
                                                                builder.BinaryPred(BinOperators.Lt, builder.ColumnName(DefItemsColumns.REVISION), builder.Value(dup["maxrev"])));

            IUpdateFromValues updateQuery = builder.UpdateFromValues(tableName, setClauses, where);

            int numUpdated = dbManager.Update(updateQuery);
            tracer_.Info("Repaired {0} rows for item: {1} in definition: {2}", numUpdated, dup[DefItemsColumns.ID], dup[DefItemsColumns.DEF_ID]);

          }
          // All groups are committed together; an exception in any group rolls back every group.
          dbManager.Commit();
          WriteToConsole_("Done repairing DB");
        }
        catch (Exception)
        {
          dbManager.Rollback();
          throw;
        }
      }
      catch (SOperationAbortedException)
      {
        throw;
      }
      catch (Exception ex)
      {
        tracer_.Error(ex, "RepairDefItemCorruption_ failed");
        throw SOperationAbortedException.FromException(ex, Errors.ERR_DB_OPERATION_FAILED);
      }
      finally
      {
        if (dbManager != null)
        {
          try
          {
            dbManagerFactory.ReleaseDBManager(dbManager);
          }
          catch (Exception ex)
          {
            tracer_.Error(ex, "Failed to release the specified DB manager.");
          }
        }
      }
    }

    private static IDBManagerFactory GetDBManagerFactory_()
    {
      try
      {
        // Returns the pooled factory from server configuration; "as" yields null if the unwrapped
        // object is not a factory, and any exception is traced before it is rethrown.
        IDBManagerFactory dbManagerFactory = ServerConfigurationUtils.GetPooledDBManagerFactory().Unwrap() as IDBManagerFactory;
        return dbManagerFactory;
      }
      catch(Exception e)
      {
        tracer_.Error(e, "Could not create manager factory");
        throw;
      }
    }
  }
}
