using DALSARIO.MiTS.Common.Data;
using System;

namespace DALSARIO.MiTS.Common.VM.InputModes
{
    /// <summary>
    ///     Standard implementation to manage an input mode, it does provide a single shared instance of the input mode
    ///     maintained by this container.
    /// </summary>
    public interface IInputModeContainer<P>
    {
        /// <summary>
        ///     this event is raised when the state of the input mode should be updated with the set project
        /// </summary>
        event EventHandler<UpdateEventArgs<P>> RequestUpdate;

        /// <summary>
        ///     synchronize the state of the input mode with the current set project
        /// </summary>
        void Update();
    }

    /// <summary>
    ///     Standard implementation of managing an input mode
    /// </summary>
    /// <typeparam name="P">Project type of the project that the input mode is depend on</typeparam>
    /// <typeparam name="T">input mode type that the storage can store and provide</typeparam>
    public interface IInputModeContainer<P, out T>
        : IInputModeContainer<P>
    {
        /// <summary>
        ///     Get Current input mode
        /// </summary>
        /// <returns>current input mode</returns>
        T Get();

        /// <summary>
        ///     update the input mode state and return it
        /// </summary>
        /// <param name="project">update the states with this project if needed</param>
        /// <returns>updated input mode</returns>
        T GetOrUpdate(P project);
    }
}
