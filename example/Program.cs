/*
 * Registers the levels and runs the device on console commands.
 */
using System;
using UnityEngine;

Levels.Register();
Device.Run(Console.In);
