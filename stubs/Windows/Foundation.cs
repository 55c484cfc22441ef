// Stand-in for Windows.Foundation and System.Runtime.WindowsRuntime: the async wrappers over Task
// (AsyncInfo, IAsyncAction, IAsyncOperation, AsTask, GetAwaiter), PropertySet, IStringable, the
// collection interfaces and the metadata attributes that the mail library names. Only the members it
// calls.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Windows.Foundation;

namespace Windows.Foundation
{
    /// <summary>
    /// These interfaces are empty here, while the real ones carry Status, Completed, Cancel and
    /// Close; only the extension methods below reach the operation.
    /// </summary>
    public interface IAsyncAction { }
    public interface IAsyncOperation<TResult> { }
    public interface IAsyncOperationWithProgress<TResult, TProgress> { }
    public interface IStringable { string ToString(); }

    /// <summary>An operation running as a Task; cancelling the operation cancels its token source.</summary>
    internal sealed class TaskOperation<T> : IAsyncAction, IAsyncOperation<T>, IAsyncOperationWithProgress<T, T>
    {
        internal readonly Task<T> Task;
        internal readonly CancellationTokenSource Cancel;
        internal TaskOperation(Task<T> task, CancellationTokenSource cancel) { Task = task; Cancel = cancel; }
    }

    public sealed class PropertySet : Dictionary<string, object> { }
}

namespace Windows.Foundation.Collections
{
    public interface IIterable<T> { }
    public interface IIterator<T> { }
    public interface IVector<T> { }
    public interface IVectorView<T> { }
}

namespace Windows.UI.Xaml.Interop
{
    public interface IBindableIterator { }
    public interface IBindableIterable { IBindableIterator First(); }
}

namespace Windows.Foundation.Metadata
{
    public enum ThreadingModel { Both = 3 }
    public enum MarshalingType { Agile = 2 }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class VersionAttribute : Attribute { public VersionAttribute(uint version) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ActivatableAttribute : Attribute
    {
        public ActivatableAttribute(uint version) { }
        public ActivatableAttribute(Type type, uint version) { }
    }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class StaticAttribute : Attribute { public StaticAttribute(Type type, uint version) { } }
    public sealed class ThreadingAttribute : Attribute { public ThreadingAttribute(ThreadingModel model) { } }
    public sealed class MarshalingBehaviorAttribute : Attribute { public MarshalingBehaviorAttribute(MarshalingType behavior) { } }
    public sealed class ExclusiveToAttribute : Attribute { public ExclusiveToAttribute(Type typeName) { } }
    public sealed class GuidAttribute : Attribute
    {
        public GuidAttribute(uint a, ushort b, ushort c, byte d, byte e, byte f, byte g, byte h, byte i, byte j, byte k) { }
    }
    public sealed class OverloadAttribute : Attribute { public OverloadAttribute(string method) { } }
    public sealed class DefaultOverloadAttribute : Attribute { }
    public sealed class LengthIsAttribute : Attribute { public LengthIsAttribute(int indexLengthParameter) { } }
}

namespace System.Runtime.InteropServices.WindowsRuntime
{
    public static class AsyncInfo
    {
        public static IAsyncAction Run(Func<CancellationToken, Task> taskProvider)
        {
            var cancel = new CancellationTokenSource();
            return new TaskOperation<bool>(WindowsRuntimeSystemExtensions.Finish(taskProvider(cancel.Token)), cancel);
        }

        public static IAsyncOperation<TResult> Run<TResult>(Func<CancellationToken, Task<TResult>> taskProvider)
        {
            var cancel = new CancellationTokenSource();
            return new TaskOperation<TResult>(taskProvider(cancel.Token), cancel);
        }
    }
}

namespace System
{
    public static class WindowsRuntimeSystemExtensions
    {
        internal static async Task<bool> Finish(Task task) { await task.ConfigureAwait(false); return true; }

        internal static IAsyncOperation<T> AsOperation<T>(this Task<T> task) { return new TaskOperation<T>(task, null); }

        public static IAsyncAction AsAsyncAction(this Task source) { return new TaskOperation<bool>(Finish(source), null); }

        /// <summary>
        /// The cast means only operations made by this stub can be turned into tasks, while the
        /// real AsTask accepts any implementation.
        /// </summary>
        public static Task AsTask(this IAsyncAction source) { return ((TaskOperation<bool>)source).Task; }
        public static Task AsTask(this IAsyncAction source, CancellationToken token) { return WithCancel((TaskOperation<bool>)source, token); }
        public static Task<T> AsTask<T>(this IAsyncOperation<T> source) { return ((TaskOperation<T>)source).Task; }
        public static Task<T> AsTask<T>(this IAsyncOperation<T> source, CancellationToken token) { return WithCancel((TaskOperation<T>)source, token); }
        public static Task<T> AsTask<T, P>(this IAsyncOperationWithProgress<T, P> source, CancellationToken token) { return WithCancel((TaskOperation<T>)(object)source, token); }
        public static TaskAwaiter GetAwaiter(this IAsyncAction source) { return source.AsTask().GetAwaiter(); }
        public static TaskAwaiter<T> GetAwaiter<T>(this IAsyncOperation<T> source) { return source.AsTask().GetAwaiter(); }

        /// <summary>Ends with TaskCanceledException as soon as the token fires, and cancels the operation.</summary>
        private static async Task<T> WithCancel<T>(TaskOperation<T> operation, CancellationToken token)
        {
            if (!token.CanBeCanceled)
                return await operation.Task.ConfigureAwait(false);
            var cancelled = new TaskCompletionSource<T>();
            using (token.Register(() => { cancelled.TrySetCanceled(); if (operation.Cancel != null) operation.Cancel.Cancel(); }))
                return await (await Task.WhenAny(operation.Task, cancelled.Task).ConfigureAwait(false)).ConfigureAwait(false);
        }
    }
}
