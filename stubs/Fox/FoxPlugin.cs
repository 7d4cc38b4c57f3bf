// Stand-in for the F.O.X SDK's FoxPlugin (ad and conversion tracking). Nothing is sent anywhere
// here: each call only writes a log line.
using UnityEngine;

public static class FoxPlugin
{
	public static void sendStartSession() { Debug.Log("FOX stand-in: start session"); }

	public static void sendEndSession() { Debug.Log("FOX stand-in: end session"); }

	public static void sendConversion(string url) { Debug.Log("FOX stand-in: conversion " + url); }

	public static void sendLtv(int cvId, string buid) { Debug.Log("FOX stand-in: LTV " + cvId + " " + buid); }

	public static void addParameter(string name, string value) { }

	public static void sendEvent(string eventName, string action, string label, int value)
	{
		Debug.Log("FOX stand-in: event " + eventName);
	}

	public static void sendEventPurchase(string eventName, string action, string label, string orderId, string sku, string itemName, double price, int quantity, string currency)
	{
		Debug.Log("FOX stand-in: purchase event " + eventName + " " + sku + " " + price);
	}
}
