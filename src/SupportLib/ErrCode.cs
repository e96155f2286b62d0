/*
 * Defines the numeric error codes used across the library, with one human-readable message
 * attached to each code through DescriptionAttribute from System.ComponentModel. That message can
 * be read back by reflecting on the member's attribute.
 */
using System.ComponentModel;

namespace SupportLib {
	/// <summary>
	/// Values step by ten; the Description text is the Russian message shown for each code.
	/// </summary>
	public enum ErrCode {
		[Description("Успех")]
		None = 0,
		/// <summary>
		/// Ok and Success are aliases of None, so all three compare equal. Enum.ToString for 0 may
		/// return any of the three names, which is why each alias carries the same description: a
		/// lookup by name gives the same text whichever name is returned.
		/// </summary>
		[Description("Успех")]
		Ok = None,
		[Description("Успех")]
		Success = None,
		[Description("Неизвестная ошибка")]
		UnknownError = 10,
		[Description("Внутренняя ошибка сервера")]
		InternalServiceError = 20,
		[Description("Ошибка запроса к серверу")]
		ErrorRequest = 30,
		[Description("Неверный формат ответа")]
		ErrorResponseFormat = 40,
		[Description("Не указан адрес электронной почты")]
		NoSuchEmail = 50,
		[Description("Неверное имя пользователя или пароль")]
		NoSuchUser = 60,
		[Description("Устанавливаемый продукт не куплен")]
		NoSuchProduct = 70,
		[Description("Установка на виртуальные машины запрещена")]
		ThisHardwareIsVirtualPc = 80,
		[Description("Невозможно удалить оборудование")]
		CanNotDeleteHardware = 90,
		[Description("Не удалось получить информацию об оборудовании")]
		GetHardwareError = 100,
		[Description("Нет возможности активировать текущее оборудование")]
		CannotActivateThisHardware = 110,
		[Description("Срок использования демо-версии истек")]
		DemoExpired = 120,
		[Description("Такой пользователь уже существует")]
		UserAlreadyExists = 130,
		/// <summary>
		/// This description keeps the member name in front of the message.
		/// </summary>
		[Description("NoSuchHardwareForThisSale (Для данной продажи отсутствует оборудование. Необходима переустановка.)")]
		NoSuchHardwareForThisSale = 140,
		[Description("Не удалось получить корректные сведения об оборудовании")]
		InvalidHardwareFile = 150,
		/// <summary>
		/// UntrustedIp is the highest value at 160, so a new code following the step of ten would
		/// take 170.
		/// </summary>
		[Description("Для добавления нового оборудования необходимо добавить текущий IP в список доверенных")]
		UntrustedIp = 160
	}
}
