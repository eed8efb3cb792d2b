/* Stand-in for the Sense5 licence runtime (slm_runtime.dll): no dongle and no licence is found, so
   every call answers 0x700000, the code the project's SResultEnum names S4_NO_LOCK. */
typedef unsigned int uint;

#define SS_NO_LOCK 0x700000u

uint slm_get_developer_id(unsigned char *developerId) { return SS_NO_LOCK; }
uint slm_init(void *initParam) { return SS_NO_LOCK; }
uint slm_find_license(uint licenseId, uint format, void **info) { return SS_NO_LOCK; }
uint slm_login(void *loginParam, uint format, uint *handle, void *window) { return SS_NO_LOCK; }
uint slm_keep_alive(uint handle) { return SS_NO_LOCK; }
uint slm_get_info(uint handle, int type, uint format, void **info) { return SS_NO_LOCK; }
uint slm_check_module(uint handle, uint module) { return SS_NO_LOCK; }
