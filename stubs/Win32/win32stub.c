/* Stands in for the Windows kernel32/advapi32/faultrep functions the code imports (mapped by Mono's dllmap). */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <sched.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/socket.h>
#include <sys/un.h>
#include <sys/utsname.h>
#include <unistd.h>

typedef int BOOL;
typedef uint32_t DWORD;
typedef void *HANDLE;

#define INVALID_HANDLE_VALUE ((HANDLE)(intptr_t)-1)
#define ERROR_SUCCESS 0
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INVALID_HANDLE 6
#define ERROR_INVALID_PARAMETER 87
#define ERROR_BROKEN_PIPE 109
#define ERROR_MOD_NOT_FOUND 126
#define ERROR_PROC_NOT_FOUND 127
#define ERROR_NO_DATA 232
#define ERROR_PIPE_NOT_CONNECTED 233
#define ERROR_PIPE_CONNECTED 535
#define ERROR_NO_SUCH_PRIVILEGE 1313

static __thread DWORD last_error;

/* A pipe handle: the listening socket and the connection of its one client. */
typedef struct
{
	int listen_fd;
	int conn_fd;
	int broken;
	char path[108];
} PIPE;

DWORD GetLastError(void)
{
	return last_error;
}

static BOOL fail(DWORD error)
{
	last_error = error;
	return 0;
}

static DWORD from_errno(int e)
{
	switch (e)
	{
	case EPIPE:
	case ECONNRESET:
		return ERROR_BROKEN_PIPE;
	case EBADF:
		return ERROR_INVALID_HANDLE;
	case ENOENT:
		return ERROR_FILE_NOT_FOUND;
	default:
		return ERROR_INVALID_PARAMETER;
	}
}

/* \\.\pipe\NAME is served on the Unix socket /tmp/NAME. */
HANDLE CreateNamedPipe(const char *name, DWORD openMode, DWORD pipeMode, DWORD maxInstances,
	DWORD outBufferSize, DWORD inBufferSize, DWORD defaultTimeOut, void *securityAttributes)
{
	const char *base = name ? strrchr(name, '\\') : NULL;
	struct sockaddr_un addr;
	PIPE *pipe;

	base = base ? base + 1 : name;
	if (base == NULL || *base == 0)
	{
		fail(ERROR_INVALID_PARAMETER);
		return INVALID_HANDLE_VALUE;
	}
	pipe = calloc(1, sizeof(PIPE));
	pipe->conn_fd = -1;
	snprintf(pipe->path, sizeof(pipe->path), "/tmp/%s", base);
	memset(&addr, 0, sizeof(addr));
	addr.sun_family = AF_UNIX;
	strcpy(addr.sun_path, pipe->path);
	pipe->listen_fd = socket(AF_UNIX, SOCK_STREAM | SOCK_CLOEXEC, 0);
	unlink(pipe->path);
	if (pipe->listen_fd < 0 || bind(pipe->listen_fd, (struct sockaddr *)&addr, sizeof(addr)) < 0
		|| listen(pipe->listen_fd, maxInstances ? (int)maxInstances : 1) < 0)
	{
		fail(from_errno(errno));
		if (pipe->listen_fd >= 0)
			close(pipe->listen_fd);
		free(pipe);
		return INVALID_HANDLE_VALUE;
	}
	last_error = ERROR_SUCCESS;
	return pipe;
}

static PIPE *as_pipe(HANDLE h)
{
	return (h == NULL || h == INVALID_HANDLE_VALUE) ? NULL : (PIPE *)h;
}

/* Waits for a client; a pipe still holding a client answers as Windows does. */
BOOL ConnectNamedPipe(HANDLE h, void *overlapped)
{
	PIPE *pipe = as_pipe(h);
	int fd;

	if (pipe == NULL)
		return fail(ERROR_INVALID_HANDLE);
	if (pipe->conn_fd >= 0)
		return fail(pipe->broken ? ERROR_NO_DATA : ERROR_PIPE_CONNECTED);
	do
		fd = accept4(pipe->listen_fd, NULL, NULL, SOCK_CLOEXEC);
	while (fd < 0 && errno == EINTR);
	if (fd < 0)
		return fail(from_errno(errno));
	pipe->conn_fd = fd;
	pipe->broken = 0;
	last_error = ERROR_SUCCESS;
	return 1;
}

BOOL ReadFile(HANDLE h, void *buffer, DWORD toRead, DWORD *read, void *overlapped)
{
	PIPE *pipe = as_pipe(h);
	ssize_t n;

	if (read)
		*read = 0;
	if (pipe == NULL)
		return fail(ERROR_INVALID_HANDLE);
	if (pipe->conn_fd < 0)
		return fail(ERROR_PIPE_NOT_CONNECTED);
	do
		n = recv(pipe->conn_fd, buffer, toRead, 0);
	while (n < 0 && errno == EINTR);
	if (n <= 0)
	{
		pipe->broken = 1;
		return fail(n == 0 ? ERROR_BROKEN_PIPE : from_errno(errno));
	}
	if (read)
		*read = (DWORD)n;
	last_error = ERROR_SUCCESS;
	return 1;
}

BOOL WriteFile(HANDLE h, const void *buffer, DWORD toWrite, DWORD *written, void *overlapped)
{
	PIPE *pipe = as_pipe(h);
	DWORD done = 0;
	ssize_t n;

	if (written)
		*written = 0;
	if (pipe == NULL)
		return fail(ERROR_INVALID_HANDLE);
	if (pipe->conn_fd < 0)
		return fail(ERROR_PIPE_NOT_CONNECTED);
	while (done < toWrite)
	{
		n = send(pipe->conn_fd, (const char *)buffer + done, toWrite - done, MSG_NOSIGNAL);
		if (n < 0 && errno == EINTR)
			continue;
		if (n < 0)
		{
			pipe->broken = 1;
			return fail(from_errno(errno));
		}
		done += (DWORD)n;
		if (written)
			*written = done;
	}
	last_error = ERROR_SUCCESS;
	return 1;
}

/* A socket keeps no data of its own: what was written is already with the client. */
BOOL FlushFileBuffers(HANDLE h)
{
	PIPE *pipe = as_pipe(h);

	if (pipe == NULL)
		return fail(ERROR_INVALID_HANDLE);
	if (pipe->conn_fd < 0)
		return fail(ERROR_PIPE_NOT_CONNECTED);
	last_error = ERROR_SUCCESS;
	return 1;
}

BOOL DisconnectNamedPipe(HANDLE h)
{
	PIPE *pipe = as_pipe(h);

	if (pipe == NULL)
		return fail(ERROR_INVALID_HANDLE);
	if (pipe->conn_fd >= 0)
		close(pipe->conn_fd);
	pipe->conn_fd = -1;
	pipe->broken = 0;
	last_error = ERROR_SUCCESS;
	return 1;
}

/* Closing a pipe removes its socket; the token's pseudo-handle has nothing to release. */
BOOL CloseHandle(HANDLE h)
{
	PIPE *pipe = as_pipe(h);

	if (h == (HANDLE)(intptr_t)-4)
		return 1;
	if (pipe == NULL)
		return fail(ERROR_INVALID_HANDLE);
	DisconnectNamedPipe(h);
	close(pipe->listen_fd);
	unlink(pipe->path);
	free(pipe);
	last_error = ERROR_SUCCESS;
	return 1;
}

HANDLE GetCurrentProcess(void)
{
	return INVALID_HANDLE_VALUE;
}

/* kernel32, advapi32 and faultrep are this library; other modules are looked up among the loaded ones. */
HANDLE GetModuleHandle(const char *name)
{
	static const char *own[] = { "kernel32", "advapi32", "faultrep" };
	Dl_info info;
	void *module = NULL;
	size_t i;

	if (name == NULL)
		module = dlopen(NULL, RTLD_LAZY);
	for (i = 0; module == NULL && i < sizeof(own) / sizeof(own[0]); i++)
	{
		if (strncasecmp(name, own[i], 8) == 0 && (name[8] == 0 || strcasecmp(name + 8, ".dll") == 0)
			&& dladdr((void *)GetModuleHandle, &info))
			module = dlopen(info.dli_fname, RTLD_LAZY | RTLD_NOLOAD);
	}
	if (module == NULL)
		module = dlopen(name, RTLD_LAZY | RTLD_NOLOAD);
	if (module == NULL)
		fail(ERROR_MOD_NOT_FOUND);
	return module;
}

void *GetProcAddress(HANDLE module, const char *name)
{
	void *proc = module ? dlsym(module, name) : NULL;

	if (proc == NULL)
		fail(ERROR_PROC_NOT_FOUND);
	return proc;
}

/* True for a 32-bit process on a 64-bit kernel. */
BOOL IsWow64Process(HANDLE process, BOOL *wow64)
{
	struct utsname u;

	if (wow64 == NULL || uname(&u) < 0)
		return fail(ERROR_INVALID_PARAMETER);
	*wow64 = sizeof(void *) == 4 && strstr(u.machine, "64") != NULL;
	return 1;
}

typedef struct
{
	DWORD dwOemId;
	DWORD dwPageSize;
	void *lpMinimumApplicationAddress;
	void *lpMaximumApplicationAddress;
	uintptr_t dwActiveProcessorMask;
	DWORD dwNumberOfProcessors;
	DWORD dwProcessorType;
	DWORD dwAllocationGranularity;
	uint16_t wProcessorLevel;
	uint16_t wProcessorRevision;
} SYSTEM_INFO;

void GetSystemInfo(SYSTEM_INFO *info)
{
	long page = sysconf(_SC_PAGESIZE);
	cpu_set_t cpus;
	int i;

	memset(info, 0, sizeof(*info));
#if defined(__x86_64__)
	info->dwOemId = 9;
	info->dwProcessorType = 8664;
#elif defined(__aarch64__)
	info->dwOemId = 12;
#elif defined(__i386__)
	info->dwProcessorType = 586;
#endif
	info->dwPageSize = (DWORD)page;
	info->dwAllocationGranularity = (DWORD)page;
	info->lpMinimumApplicationAddress = (void *)(uintptr_t)page;
	info->lpMaximumApplicationAddress = (void *)(uintptr_t)(sizeof(void *) == 8 ? 0x7fffffffffffULL - page : 0xbfffffffUL - page);
	info->dwNumberOfProcessors = (DWORD)sysconf(_SC_NPROCESSORS_ONLN);
	/* The processors this process may run on, as Mono counts them for Environment.ProcessorCount. */
	if (sched_getaffinity(0, sizeof(cpus), &cpus) == 0)
	{
		info->dwNumberOfProcessors = (DWORD)CPU_COUNT(&cpus);
		for (i = 0; i < (int)(8 * sizeof(uintptr_t)); i++)
			if (CPU_ISSET(i, &cpus))
				info->dwActiveProcessorMask |= (uintptr_t)1 << i;
	}
}

/* Faulting programs get no report dialog here, so there is nothing to exclude. */
BOOL AddERExcludedApplication(const uint16_t *name)
{
	return name != NULL || fail(ERROR_INVALID_PARAMETER);
}

/* There are no access tokens: the process gets the pseudo-handle of its own token. */
BOOL OpenProcessToken(HANDLE process, DWORD access, HANDLE *token)
{
	if (token == NULL)
		return fail(ERROR_INVALID_PARAMETER);
	*token = (HANDLE)(intptr_t)-4;
	last_error = ERROR_SUCCESS;
	return 1;
}

BOOL LookupPrivilegeValue(const char *systemName, const char *name, int64_t *luid)
{
	if (name == NULL || luid == NULL || strcasecmp(name, "SeShutdownPrivilege") != 0)
		return fail(ERROR_NO_SUCH_PRIVILEGE);
	*luid = 19;
	last_error = ERROR_SUCCESS;
	return 1;
}

BOOL AdjustTokenPrivileges(HANDLE token, BOOL disableAll, void *newState, DWORD length, void *previousState, DWORD *returnLength)
{
	if (token == NULL)
		return fail(ERROR_INVALID_HANDLE);
	last_error = ERROR_SUCCESS;
	return 1;
}

/* Reports the request on stderr and reboots nothing. */
BOOL InitiateSystemShutdown(const char *machine, const char *message, DWORD timeout, BOOL forceAppsClosed, BOOL reboot)
{
	fprintf(stderr, "InitiateSystemShutdown: %s in %u s requested (not performed)\n", reboot ? "reboot" : "shutdown", timeout);
	return 1;
}
