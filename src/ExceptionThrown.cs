/*
 * Declares a callback type that receives a System.Exception and returns nothing.
 */
using System;

public delegate void ExceptionThrown(
    System.Exception exeption);
