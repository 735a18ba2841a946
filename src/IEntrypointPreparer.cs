/*
 * Prepare reports completion by calling the result action instead of returning.
 */
using System;

public interface IEntrypointPreparer
    {
        void Prepare(Action result);
    }
