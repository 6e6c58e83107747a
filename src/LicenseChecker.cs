/*
 * Checks the license at startup and quits if it stays invalid. Start runs checkLicense, which asks
 * the QLM validator about this machine. If that fails, it runs an external license wizard found
 * beside the assembly, validates again, and quits if the license is still invalid. Every
 * validation writes to statusLabel, so that label must be assigned before Start runs.
 * LaunchProcess is a general helper that starts a program and can block until it exits to return
 * its exit code.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class LicenseChecker : MonoBehaviour
{
    public Text statusLabel;
    /// <summary>
    /// Settings file name passed to the wizard; DisplayLicenseForm looks for it in the Resources
    /// folder one level above the assembly folder.
    /// </summary>
    const string qlmXmlSettingsFile = "StroopVR 1.0.lw.xml";

    // Use this for initialization
    void Start()
    {
        checkLicense();
        UnityEngine.Debug.Log("Game object name " + gameObject.name);
    }

    public void DeleteKeys()
    {
        QLM.LicenseValidator validator = new QLM.LicenseValidator();
        validator.DeleteKeys();
    }

    /// <summary>
    /// checkLicense
    /// </summary>
    void checkLicense()
    {
        bool valid = ValidateLicense();
        if (!valid)
        {
            int mstate = DisplayLicenseForm();
            // DisplayLicenseForm also returns 4 when launching throws, so a failed launch leads to
            // a quit request.
            if (mstate == 4)
            {
                UnityEngine.Application.Quit();
            }
            // The second check reads whatever state the wizard left behind; a license that is
            // still invalid ends in Quit.
            valid = ValidateLicense();
            if (!valid)
            {
                UnityEngine.Application.Quit();
                return;
            }
        }
        return;
    }

    //Check for software Serial Number/State
    bool ValidateLicense()
    {
        bool isNetworkKey = false;
        string hashString = string.Empty;
        QLM.LicenseValidator validator = new QLM.LicenseValidator();
        // Passes the machine name and collects isNetworkKey and hashString through ref; the label
        // then reads "License status: True." or "License status: False." with hashString appended.
        bool isValid = validator.ValidateLicenseAtStartup(System.Environment.MachineName, ref isNetworkKey, ref hashString);
        // if license is not valid then hashString provides additional info.
        if (!isValid)
            statusLabel.text = "License status: " + isValid + '.' + hashString;
        else
            statusLabel.text = "License status: " + isValid + '.';
        return isValid;
    }

    /// <summary>
    /// Call to Exit app
    /// </summary>
    public void Exit()
    {
        UnityEngine.Application.Quit();
    }

    /// <summary>
    /// opens license key entry form, then validates the license again
    /// </summary>
    public void Launch()
    {
        int mstate = DisplayLicenseForm();
        bool valid = ValidateLicense();
    }

    /// <summary>
    /// Runs QlmLicenseWizard.exe which displays a form
    /// </summary>
    public int DisplayLicenseForm()
    {
        try
        {

            Assembly assembly = Assembly.GetExecutingAssembly();
            string projectPath = System.IO.Path.GetDirectoryName(assembly.Location);

            string cmdLineArgs = "/settings \"";
            // For an assembly in folder D, the arguments become /settings
            // "D\..\Resources\<settings file>" plus a trailing space, and the wizard must sit at
            // D\QlmLicenseWizard.exe.
            string settingsPath = Path.Combine(Path.Combine(projectPath, @"..\Resources"), qlmXmlSettingsFile);
            string dirPath = projectPath;

            string text = string.Format("{0}", projectPath);

            statusLabel.text = text;
            cmdLineArgs += settingsPath + "\" ";

            return LaunchProcess(System.IO.Path.Combine(dirPath, "QlmLicenseWizard.exe"), cmdLineArgs, true, ProcessWindowStyle.Normal);

        }
        catch (Exception e)
        {
            statusLabel.text = e.Message;
        }
        // Reached only after an exception, whose message replaces the folder path shown on the
        // label.
        return 4;
    }

    /// <summary>
    /// Launches a process and, if asked, waits for its exit code
    /// </summary>
    public static int LaunchProcess(string filename, string args, bool bWait, ProcessWindowStyle windowStyle)
    {
        try
        {
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.FileName = Environment.ExpandEnvironmentVariables(filename);
            startInfo.Arguments = Environment.ExpandEnvironmentVariables(args);
            startInfo.WindowStyle = windowStyle;
            startInfo.Verb = "open";

            Process process = new Process();
            process.StartInfo = startInfo;
            process.Start();
            // When not waiting, or when starting throws, -1 is returned, the same value a process
            // could return as its own exit code.
            if (bWait)
            {

                process.WaitForExit();
                return process.ExitCode;
            }
        }
        catch (Exception)
        {
        }
        return -1;
    }
}
