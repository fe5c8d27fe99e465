/*
 * A MonoBehaviour that holds only a crash-report URL constant and an upload count.
 */
using UnityEngine;

public class CrashUploaderExample : MonoBehaviour
{
    const string kHTTPEchoServerURL = "http://crash-reports.example/Assert/AssertReportReg";

    int mUploadCount;
}
