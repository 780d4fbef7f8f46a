/*
 * Runs every before-compile verifier in array order and passes each one the same verify context,
 * so they share its finder and messager.
 */
using CdsObjectsHelper.LanguageModel.Actions;

using CommunityToolkit.Diagnostics;

namespace CdsObjectsHelper.Verifications
{
    class VerifyOnBeforeCompile : IBeforeCompileAction
    {
        private readonly IOnBeforeCompileVerifier[] verifiers;
        private readonly IVerifyContext context;

        public VerifyOnBeforeCompile(IOnBeforeCompileVerifier[] verifiers, IVerifyContext context)
        {
            Guard.IsNotNull(verifiers, nameof(verifiers));
            Guard.IsNotNull(context, nameof(context));

            this.verifiers = verifiers;
            this.context = context;
        }

        public void Execute()
        {
            foreach (var verifier in verifiers)
            {
                // An exception from one verifier propagates and stops the remaining verifiers from
                // running.
                verifier.VerifyBeforeCompile(context);
            }
        }
    }
}
