/*
 * Editor subclass adding nothing; every behaviour comes from IDCloudManager.
 */
using UnityEngine;
using BestHTTP;
using BestHTTP.JSON;

public class IDCloudManagerEditor : IDCloudManager
{
}
