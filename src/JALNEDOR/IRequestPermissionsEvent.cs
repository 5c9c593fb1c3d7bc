using System.Collections.Generic;

namespace JALNEDOR
{
	/// <summary>
	/// Implemented by the caller of RuntimePermissions.RequestPermissions to hear the answer.
	/// A null list means no per-permission detail is available.
	/// </summary>
	public interface IRequestPermissionsEvent
	{
		void Success(List<Permission> permissions);

		void Failure(List<Permission> permissions);
	}
}
