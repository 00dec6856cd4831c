/* Device models (.\Databases\sg_devices.sdf, connection "dev"): the models of each device kind and their
   commands, read by gsDevicesData. */
CREATE TABLE devices (device_kind nvarchar(20) NOT NULL, device_codigo nvarchar(50) NOT NULL, device_name nvarchar(60), device_port numeric(18,0), device_image image, CONSTRAINT PK_devices PRIMARY KEY (device_kind, device_codigo));
GO
CREATE TABLE commands (command_device_kind nvarchar(20) NOT NULL, command_device_codigo nvarchar(50) NOT NULL, command nvarchar(50) NOT NULL, value nvarchar(255), CONSTRAINT PK_commands PRIMARY KEY (command_device_kind, command_device_codigo, command));
GO
