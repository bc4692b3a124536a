/*
 * Wraps each synchronous business-component method call in the services its attributes ask for.
 * SyncProcessMessage lets only the first sink in the chain handle a message and clears the call
 * cache around the outermost call. Process opens a session, opens an independent session or starts
 * a transaction as the TransactionSupport mode requires, pushes an operation-log frame and
 * forwards the call, writing the log for a successful target method while the transaction is still
 * open. It then turns exceptions into error results of the declared return type, commits or rolls
 * back the transaction it began, and closes the sessions it opened.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// ビジネスコンポーネントのメソッド呼び出しを処理するサーバーコンテキストシンクです。
    /// クラスの属性 (SessionContext, ExceptionContext, OperationLogContext, LoggingContext) とメソッドの属性
    /// (MethodSession, TransactionSupport, MethodException, OperationLogEntry) に従って、
    /// セッション → トランザクション → 例外の変換 → 操作ログ の順に処理します。
    /// クラスに付いた属性の数だけシンクが連なりますが、処理するのは最初のシンクだけです。
    /// </summary>
    internal sealed class BusinessComponentSink : IMessageSink
    {
        #region フィールド

        /// <summary>
        /// The message being handled on this thread; later sinks in the chain see the same message
        /// and pass it on, and a nested call saves and restores the outer one.
        /// </summary>
        [ThreadStatic]
        private static IMessage s_Handling;

        private readonly IMessageSink m_NextSink;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 次のシンクを指定して作成します。
        /// </summary>
        /// <param name="nextSink">次のシンク</param>
        internal BusinessComponentSink(IMessageSink nextSink)
        {
            m_NextSink = nextSink;
        }

        #endregion

        #region IMessageSink

        /// <summary>次のシンクを取得します。</summary>
        public IMessageSink NextSink
        {
            get { return m_NextSink; }
        }

        /// <summary>
        /// 同期呼び出しを処理します。
        /// </summary>
        /// <param name="msg">呼び出しメッセージ</param>
        /// <returns>戻りメッセージ</returns>
        public IMessage SyncProcessMessage(IMessage msg)
        {
            IMethodCallMessage call = msg as IMethodCallMessage;
            // Constructor calls, non-method messages and a message already taken by an earlier
            // sink go straight to the next sink.
            if (call == null || msg is System.Runtime.Remoting.Activation.IConstructionCallMessage || ReferenceEquals(s_Handling, msg))
            {
                return m_NextSink.SyncProcessMessage(msg);
            }
            // A null value here means this is the outermost business call on the thread.
            IMessage outer = s_Handling;
            s_Handling = msg;
            try
            {
                // キャッシュは呼び出し元からの業務の呼び出し (最も外側の呼び出し) ひとつのものです。
                if (outer == null)
                {
                    // Cleared on entry and again in finally, so no entry survives into the next
                    // outermost call, even when Process throws.
                    CallContextAccessor.GetBPContext().Cache.Clear();
                }
                return Process(call);
            }
            finally
            {
                // Restores the outer message so the caller's sink still recognises it after this
                // nested call.
                s_Handling = outer;
                if (outer == null)
                {
                    CallContextAccessor.GetBPContext().Cache.Clear();
                }
            }
        }

        /// <summary>
        /// 非同期呼び出しはそのまま次のシンクへ渡します。
        /// </summary>
        /// <param name="msg">呼び出しメッセージ</param>
        /// <param name="replySink">応答シンク</param>
        /// <returns>制御</returns>
        public IMessageCtrl AsyncProcessMessage(IMessage msg, IMessageSink replySink)
        {
            // Async calls get no session, transaction, exception conversion or operation log.
            return m_NextSink.AsyncProcessMessage(msg, replySink);
        }

        #endregion

        #region 処理

        private IMessage Process(IMethodCallMessage call)
        {
            // Attributes are read from the implementation, so calls made through an interface
            // still see the class's attributes.
            MethodInfo method = ResolveMethod(call);
            Type type = method.DeclaringType;
            ExceptionContextAttribute exceptionContext = GetAttribute<ExceptionContextAttribute>(type);
            bool hasSessionContext = GetAttribute<SessionContextAttribute>(type) != null;
            bool hasOpLogContext = GetAttribute<OperationLogContextAttribute>(type) != null;
            bool logging = GetAttribute<LoggingContextAttribute>(type) != null;
            TransactionSupportAttribute transaction = GetAttribute<TransactionSupportAttribute>(method);
            MethodExceptionAttribute methodException = GetAttribute<MethodExceptionAttribute>(method);
            // An OperationLogEntry is ignored unless the class also has OperationLogContext.
            OperationLogEntryAttribute opLogEntry = hasOpLogContext ? GetAttribute<OperationLogEntryAttribute>(method) : null;
            bool ownSession = GetAttribute<MethodSessionAttribute>(method) != null;

            BPContext context = CallContextAccessor.GetBPContext();
            // Counts the sessions this call opened (0, 1 or 2); finally closes exactly that many,
            // so joined sessions stay open.
            int openedSessions = 0;
            bool beganTransaction = false;
            bool opLogPushed = false;
            IMethodReturnMessage ret;

            if (logging)
            {
                Trace.WriteLine(type.Name + "." + method.Name + " start", "TORMETO");
            }
            try
            {
                // セッション: 無ければこの呼び出しのために開きます (MethodSession のメソッドは自分で開きます)。
                if ((hasSessionContext || transaction != null) && !ownSession && !context.IsInConnection)
                {
                    // Opened only when none exists and the method does not open its own; an
                    // existing session is reused.
                    context.OpenSession();
                    openedSessions++;
                }

                // トランザクション
                TransactionMode mode = transaction != null ? transaction.Mode : TransactionMode.Supported;
                // Example: RequiresNew always pushes an independent session and begins a
                // transaction in it; NotSupported inside a transaction pushes one with no
                // transaction; Required starts one only when none is running; Supported, also the
                // default without the attribute, does neither.
                if (mode == TransactionMode.RequiresNew || (mode == TransactionMode.NotSupported && context.IsInTransaction))
                {
                    context.OpenIndependentSession();
                    openedSessions++;
                }
                if (mode == TransactionMode.RequiresNew || (mode == TransactionMode.Required && !context.IsInTransaction))
                {
                    // Marks that this call owns the transaction, so only this call commits or
                    // rolls it back.
                    context.BeginTransaction();
                    beganTransaction = true;
                }

                if (opLogEntry != null)
                {
                    // The frame is named by the class's ExceptionContext Info, or by the type name
                    // when the class has none.
                    context.PushOpLogFrame(opLogEntry, exceptionContext != null ? exceptionContext.Info : type.Name);
                    opLogPushed = true;
                }

                // Exceptions thrown by the method come back in ret.Exception rather than being
                // thrown here.
                ret = (IMethodReturnMessage)m_NextSink.SyncProcessMessage(call);

                // On success the frame is popped here so the log is written inside the still-open
                // transaction; clearing the flag first keeps finally from popping twice if writing
                // the log throws.
                if (ret.Exception == null && opLogPushed)
                {
                    opLogPushed = false;
                    OperationLogFrame frame = context.PopOpLogFrame();
                    // An error result, or a frame that is not a target, writes no log.
                    if (IsSuccess(ret) && frame.IsTarget)
                    {
                        WriteOperationLog(context, frame);
                    }
                }
            }
            catch (Exception ex)
            {
                // Also catches failures of the session, transaction and log steps, turning them
                // into an exception return.
                ret = new ReturnMessage(ex, call);
            }
            finally
            {
                // Still set when the method threw, so the frame is discarded without a log.
                if (opLogPushed)
                {
                    context.PopOpLogFrame();
                }
            }

            // 例外を宣言された戻り値の型の結果に変換します。
            ret = ConvertException(call, ret, method, exceptionContext, methodException);

            // コミットは例外が無く、結果がエラーでないときだけです。メソッドが自分でトランザクションを終えていれば
            // (期末再更新のように) 何もしません。
            bool success = IsSuccess(ret);
            try
            {
                // IsInTransaction is false if the method ended the transaction itself; the top
                // session is still the one the transaction began in, because no session has been
                // closed yet.
                if (beganTransaction && context.IsInTransaction)
                {
                    if (success)
                    {
                        context.CommitTransaction();
                    }
                    else
                    {
                        context.RollbackTransaction();
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed commit or rollback is converted like a method exception, so the caller
                // can still receive an error result.
                ret = ConvertException(call, new ReturnMessage(ex, call), method, exceptionContext, methodException);
            }
            finally
            {
                // Closes in stack order: an independent session first, then the session opened for
                // this call.
                for (int i = 0; i < openedSessions; i++)
                {
                    context.CloseSession();
                }
            }
            if (logging)
            {
                Trace.WriteLine(type.Name + "." + method.Name + (IsSuccess(ret) ? " end" : " error"), "TORMETO");
            }
            return ret;
        }

        /// <summary>
        /// 例外の戻りメッセージを、宣言された戻り値の型のエラーの結果にします。変換できなければそのまま返します。
        /// </summary>
        private static IMethodReturnMessage ConvertException(IMethodCallMessage call, IMethodReturnMessage ret, MethodInfo method,
            ExceptionContextAttribute exceptionContext, MethodExceptionAttribute methodException)
        {
            // Needs ExceptionContext on the class and MethodException on the method; otherwise the
            // exception goes back to the caller unchanged.
            if (ret.Exception == null || exceptionContext == null || methodException == null)
            {
                return ret;
            }
            try
            {
                BusinessResult result = CreateErrorResult(method, exceptionContext, methodException, ret.Exception);
                // The new message carries the result with no out arguments in place of the
                // exception.
                return result == null ? ret : new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
            catch (Exception ex)
            {
                // If building the result fails, that failure is only traced and the original
                // exception is returned.
                Trace.WriteLine(ex.ToString(), "TORMETO");
                return ret;
            }
        }

        private static bool IsSuccess(IMethodReturnMessage ret)
        {
            if (ret.Exception != null)
            {
                return false;
            }
            BusinessResult result = ret.ReturnValue as BusinessResult;
            // Return values that are not BusinessResult, void included, count as success; only an
            // Error status fails.
            return result == null || result.Status != BusinessStatus.Error;
        }

        /// <summary>
        /// 例外から、宣言された戻り値の型のエラーの結果を作成します。戻り値が BusinessResult でなければ null です。
        /// </summary>
        private static BusinessResult CreateErrorResult(MethodInfo method, ExceptionContextAttribute exceptionContext, MethodExceptionAttribute methodException, Exception exception)
        {
            // Activator needs a concrete type with a public parameterless constructor; other
            // return types throw there, and ConvertException catches that.
            if (!typeof(BusinessResult).IsAssignableFrom(method.ReturnType) || method.ReturnType.IsAbstract)
            {
                return null;
            }
            // Example: with no ErrCode and class code ABCDE, the code becomes ABCDE000900.
            string errorCode = methodException.ErrCode ?? exceptionContext.Code + "000900";
            string message;
            ExceptionConstraintError constraintError = exception as ExceptionConstraintError;
            TormetoBCException bcException = exception as TormetoBCException;
            // For a constraint error the last three characters are replaced, so ABCDE000900
            // becomes ABCDE000 followed by the constraint's code; Math.Max keeps a code shorter
            // than three characters from making Substring throw.
            if (constraintError != null)
            {
                // 制約エラーの例外は、エラーコードの末尾を制約コードに置き換えます。
                errorCode = errorCode.Substring(0, Math.Max(0, errorCode.Length - BusinessConstants.C_ERRORCODE_LENGTH)) + constraintError.Code;
                message = constraintError.Message;
            }
            else if (bcException != null && bcException.EntryType == EventLogEntryType.Warning)
            {
                // Warnings keep their own message and are not traced.
                message = bcException.Message;
            }
            else
            {
                // Any other exception gets a generic message naming the subject, verb and code,
                // while the full exception goes only to the trace.
                string subject = methodException.Subject ?? exceptionContext.Info;
                message = subject + "の" + GetVerbText(methodException.VerbType) + "中にシステムエラーが発生しました。(" + errorCode + ")";
                Trace.WriteLine(errorCode + " " + exception, "TORMETO");
            }
            BusinessResult result = (BusinessResult)Activator.CreateInstance(method.ReturnType);
            // SetErrorInfo sets Status to Error, which makes IsSuccess false and leads to a
            // rollback.
            result.SetErrorInfo(errorCode, message);
            return result;
        }

        private static string GetVerbText(ExceptionVerbType verb)
        {
            switch (verb)
            {
                case ExceptionVerbType.Create: return "作成";
                case ExceptionVerbType.Modify: return "修正";
                case ExceptionVerbType.Erase: return "削除";
                case ExceptionVerbType.Find: return "検索";
                case ExceptionVerbType.Get: return "取得";
                case ExceptionVerbType.Execute: return "実行";
                case ExceptionVerbType.Calculate: return "計算";
                case ExceptionVerbType.ChangeCode: return "コード変更";
                case ExceptionVerbType.Lock: return "ロック";
                // Verbs not listed fall back to a general word.
                default: return "処理";
            }
        }

        /// <summary>
        /// 成功したメソッドの操作ログを書きます。
        /// </summary>
        private static void WriteOperationLog(BPContext context, OperationLogFrame frame)
        {
            List<BEOperationLog> logs = frame.CreateLogs();
            if (logs.Count > 0)
            {
                // Writes all rows of the frame in one call; when CreateLogs returns no rows,
                // nothing is written.
                new BCOperationLog().BatchEntry(logs);
            }
        }

        /// <summary>
        /// 呼び出されたメソッドを、実装クラスのメソッドとして取得します (インターフェイス経由の呼び出しを含みます)。
        /// </summary>
        private static MethodInfo ResolveMethod(IMethodCallMessage call)
        {
            MethodInfo method = (MethodInfo)call.MethodBase;
            if (!method.DeclaringType.IsInterface)
            {
                return method;
            }
            // If the server type cannot be loaded or does not implement the interface, the
            // interface method is kept and its attributes are read instead.
            Type serverType = Type.GetType(call.TypeName);
            if (serverType == null || !method.DeclaringType.IsAssignableFrom(serverType))
            {
                return method;
            }
            InterfaceMapping map = serverType.GetInterfaceMap(method.DeclaringType);
            int index = Array.IndexOf(map.InterfaceMethods, method);
            // The interface map pairs interface methods and target methods by index.
            return index >= 0 ? map.TargetMethods[index] : method;
        }

        private static T GetAttribute<T>(MemberInfo member) where T : Attribute
        {
            // inherit is true, so attributes on base classes and overridden base methods also
            // count.
            return (T)Attribute.GetCustomAttribute(member, typeof(T), true);
        }

        #endregion
    }
}
